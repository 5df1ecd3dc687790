/*
 * Sign-up panel for the leaderboard. Creating a user or connecting with Facebook first opens the
 * automatic message panel. If there is no connection, it swaps that panel for the manual message
 * panel. Otherwise it hands the request to ProfileManager, and the sign-up and login-error events
 * it raises later close the automatic panel again.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoinLeaderboardPanel : BasePanel
{

	[SerializeField]
	private InputField nameField;

	[SerializeField]
	private MessagePanel messagePanelManual;

	[SerializeField]
	private MessagePanel messagePanelAuto;

	[SerializeField]
	private Text userNameError;

	private void OnEnable ()
	{
		EventManager.GetInstance().OnSignedUp += OnSignedUp;
		EventManager.GetInstance().OnLoginException += OnLoginException;
		Initialize ();
	}

	private void OnDisable ()
	{
		EventManager.GetInstance().OnSignedUp -= OnSignedUp;
		EventManager.GetInstance().OnLoginException -= OnLoginException;
	}
	
	private void OnLoginException (string exception)
	{
		UsernameDoesNotExist(exception);
	}

	/// <summary>
	/// When the error text contains "does not exist", it shows a taken-name message with
	/// ProfileManager's suggested name; otherwise it shows the raw error text. Either way the
	/// waiting panel closes.
	/// </summary>
	private void UsernameDoesNotExist (string exception)
	{
		string ex = exception;
		string searchWord = "does not exist";
		string suggestedUserName = ProfileManager.GetInstance.SuggestedUsername;
		if(ex.Contains (searchWord)) {
			userNameError.text = "Username already exists! Try \"" + suggestedUserName + "\"";
			messagePanelAuto.OnClose ();
		} else {
			userNameError.text = ex;
			messagePanelAuto.OnClose ();
		}
	}
	/// <summary>
	/// A successful sign-up closes both the waiting panel and this panel.
	/// </summary>
	private void OnSignedUp ()
	{
		messagePanelAuto.OnClose ();
		OnClose ();
	}

	public void OnCreateUser ()
	{
		messagePanelAuto.gameObject.SetActive (true);

		if(!SocialIntegration.CheckForInternetConnection ()) {
			OnOfflineClick();
			return;
		}

		string username = nameField.text;

		// The name field's text is passed on as entered; the outcome arrives later through
		// OnSignedUp or OnLoginException.
		ProfileManager.GetInstance.OnCreateUser (username);
	}

	private void OnOfflineClick ()
	{
		messagePanelAuto.OnClose ();
		messagePanelManual.gameObject.SetActive (true);
		// Unlike the automatic panel, this one stays open until the user closes it.
		messagePanelManual.Message.text = "Check internet connection \n and try again";
	}

	public void OnFacebookConnect ()
	{
		messagePanelAuto.gameObject.SetActive (true);

		if(!SocialIntegration.CheckForInternetConnection ()) {
			OnOfflineClick();
			return;
		}
		ProfileManager.GetInstance.OnFacebookConnect ();
	}


	public void OnLogout ()
	{
		ProfileManager.GetInstance.Logout ();
	}

	private void Initialize ()
	{
		StartCoroutine (OnOpenAnimation());
	}
}
