/*
 * Runs the main menu scene. On start it loads saved progress and hides the six sub-panels. It then
 * either shows the leaderboard join panel or, if the user is already logged in, dispatches the
 * signed-up event, whose handler slides the menu strips in one second later. Each button handler
 * opens one panel and records it in activePanel. Update polls every frame to refresh the currency
 * texts, toggle the bank and upgrade ready icons, reset activePanel to NONE once all panels are
 * hidden, and open a quit confirmation on Escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Profile;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class MainMenu : MonoBehaviour
{
	public enum Panels
	{
		BANK,
		UPGRADE,
		MISSIONS,
		SETTINGS,
		LEADERBOARD,
		TIMEBONUS,
		NONE
	}

	/// <summary>
	/// Set by the panel-opening handlers and reset to NONE by CheckCurrentActivePanel; other code
	/// reads it through ActivePanel.
	/// </summary>
	private Panels activePanel;

	[SerializeField]
	private GameObject circle, path;
	[SerializeField]
	private GameObject playButton, bankPanel, upgradePanel, missionsPanel, settingsPanel,leaderBoardPanel,timeBonusPanel;
	[SerializeField]
	private ConfirmationPanel confirmationPanel;
	[SerializeField]
	private GameObject joinLeaderBoardPanel;
	[SerializeField]
	private RectTransform buttonStrip, topStrip, midStrip;
	[SerializeField]
	private Text bestScore, coinsCollected, dropletsCollected;

	/// <summary>
	/// Guards OnPlay so repeated taps start only one LoadGame coroutine and one scene load.
	/// </summary>
	private bool hasClickedPlay;
	/// <summary>
	/// True while the quit confirmation is open, so more Escape presses neither reopen it nor add
	/// extra listeners to its buttons.
	/// </summary>
	private bool canExit;

	[SerializeField]
	private GameObject bankReadyIcon, upgradeReadyIcon;

    [SerializeField]
    private InputField scoreToSubmit;

    public void OnSubmitScore()
    {
        // int.Parse throws on empty or non-numeric text, and then neither submit call runs.
        int score = int.Parse(scoreToSubmit.text.ToString());
        ProfileManager.GetInstance.SubmitScore(score);
        ProfileManager.GetInstance.SubmitScoreInStorage(score);
    }
    /// <summary>
    /// OnEnable runs before Start, so this handler is already subscribed when SignUpLoginPanel
    /// dispatches the event for a user who is already logged in.
    /// </summary>
    private void OnEnable()
    {
        EventManager.GetInstance().OnSignedUp += OnSignedUp;
    }
    private void OnDisable()
    {
        EventManager.GetInstance().OnSignedUp -= OnSignedUp;
    }
    private void OnSignedUp()
    {
        // The one-second delay happens before the strips slide in.
        LeanTween.delayedCall(1f, MainMenuAnimation);
    }
	public Panels ActivePanel { get { return activePanel; } }


	//**************UNITY CALLBACKS
	void Start ()
	{
		// Progress is loaded first so that HUD and the ready-icon checks read saved values from
		// the first Update on.
		SaveData.LoadProgress ();             //Load Progress
		bankPanel.SetActive (false);
		upgradePanel.SetActive (false);
		missionsPanel.SetActive (false);
		settingsPanel.SetActive (false);
        leaderBoardPanel.SetActive(false);      //LeaderBoard
        timeBonusPanel.SetActive(false);
        SignUpLoginPanel();
	}
    void SignUpLoginPanel()
    {
        // A logged-out user sees the join panel, and the menu animation waits for a later
        // signed-up event.
        if (!ProfileManager.GetInstance.IsUserLoggedIn())      //LeaderBoard Sign up & Login
        {
            joinLeaderBoardPanel.SetActive(true);
        }
        else
        {
            EventManager.GetInstance().DispatchOnSignedUp();            //already logged in
        }
    }

    public void OnPlay()
	{
		if (!hasClickedPlay)
		{
			playButton.SetActive (false);
			circle.SetActive (false);
			path.SetActive (true);
			// The one-second wait in LoadGame gives the path time to show before the scene
			// changes.
			StartCoroutine (LoadGame ());
			hasClickedPlay = true;
		}
	}
	IEnumerator LoadGame()
	{
		yield return new WaitForSeconds (1f);
		// Loads the scene at build index 5.
		Application.LoadLevel (5);
	}
    public void OnBank()
    {
        bankPanel.SetActive(true);
        activePanel = Panels.BANK;
    }

    public void OnLeaderBoard()
    {
        leaderBoardPanel.SetActive(true);
        activePanel = Panels.LEADERBOARD;
    }

    public void OnTimeBonus()
    {
        timeBonusPanel.SetActive(true);
        activePanel = Panels.TIMEBONUS;
    }

    public void OnUpgrades ()
	{
		upgradePanel.SetActive (true);
		activePanel = Panels.UPGRADE;
	}
	public void OnMissions ()
	{
		missionsPanel.SetActive (true);
		activePanel = Panels.MISSIONS;
	}
	public void OnSettings ()
	{
		settingsPanel.SetActive (true);
		activePanel = Panels.SETTINGS;
	}

	#region UI_ANIMATION

	void BottomStripAnimation ()
	{
		// The strip starts 650 units below and tweens up to y = 71 over one second. Ignoring time
		// scale keeps the tween running even when Time.timeScale is 0.
		buttonStrip.localPosition = new Vector2 (0, -650);
		Vector2 destination = new Vector2 (buttonStrip.localPosition.x, 71);
		LTDescr bottomStrip = LeanTween.move (buttonStrip, (Vector3)destination, 1f).setEase (LeanTweenType.easeInSine).setIgnoreTimeScale (true);
	}
	void TopStripAnimation ()
	{
		// This mirrors the bottom strip: it starts at y = 650 and drops to y = 0.
		topStrip.localPosition = new Vector2 (0, 650);
		Vector2 destination = new Vector2 (topStrip.localPosition.x, 0);
		LTDescr topStripTween = LeanTween.move (topStrip, (Vector3)destination, 1f).setEase (LeanTweenType.easeInSine).setIgnoreTimeScale (true);
	}
	void MidStripAnimation ()
	{
		// The middle strip starts collapsed and springs to full size.
		midStrip.localScale = Vector3.zero;
		Vector3 destination = Vector3.one;
		LTDescr midStripTween = LeanTween.scale (midStrip, destination, 1f).setEase (LeanTweenType.easeSpring).setIgnoreTimeScale (true);
	}
	void MainMenuAnimation ()
	{
		BottomStripAnimation ();
		TopStripAnimation ();
		// The middle strip starts half a second after the other two, so it grows while they are
		// still moving.
		LeanTween.delayedCall (0.5f, MidStripAnimation);
	}

	#endregion

	void Update ()
	{
		HUD ();
		CheckForExit ();

		CheckIfBankReady ();
		CheckIfUpgradesReady ();

		CheckCurrentActivePanel ();
	}

	/// <summary>
	/// While any of the six panels is still visible, activePanel is left alone. It falls back to
	/// NONE only when all of them are hidden, so it follows panels being closed from anywhere.
	/// </summary>
	void CheckCurrentActivePanel ()
	{
		if (bankPanel.activeInHierarchy)
			return;
		if (leaderBoardPanel.activeInHierarchy)
			return;
		if (settingsPanel.activeInHierarchy)
			return;
		if (upgradePanel.activeInHierarchy)
			return;
		if (missionsPanel.activeInHierarchy)
			return;
		if (timeBonusPanel.activeInHierarchy)
			return;
		
		activePanel = Panels.NONE;
	}

	/// <summary>
	/// Shows the bank icon at 100 coins or more and hides it below that (99 hides it, 100 shows
	/// it). Checking the icon's current state first means SetActive runs only when the state
	/// changes.
	/// </summary>
	void CheckIfBankReady ()
	{
		if (!bankReadyIcon.activeInHierarchy)
		{
			if (PlayerData.GetInstance ().Coins >= 100)
			{
				bankReadyIcon.SetActive (true);
			}
		}
		else
		{
			if (PlayerData.GetInstance ().Coins < 100)
			{
				bankReadyIcon.SetActive (false);
			}
		}
	}
	/// <summary>
	/// A negative MinimumUpgradeCost always keeps the icon hidden. Otherwise the icon shows when
	/// coins cover the cost: with a cost of 250, 300 coins shows it and 200 hides it.
	/// </summary>
	void CheckIfUpgradesReady ()
	{
		if (!upgradeReadyIcon.activeInHierarchy)
		{
			if (PlayerData.GetInstance ().MinimumUpgradeCost >= 0 && PlayerData.GetInstance ().Coins >= PlayerData.GetInstance ().MinimumUpgradeCost)
			{
				upgradeReadyIcon.SetActive (true);
			}
		}
		else
		{
			if (PlayerData.GetInstance ().MinimumUpgradeCost < 0 || PlayerData.GetInstance ().Coins < PlayerData.GetInstance ().MinimumUpgradeCost)
			{
				upgradeReadyIcon.SetActive (false);
			}
		}
	}

	void HUD ()
	{
		// The high score gets a metre suffix, so 42 becomes Best: 42m.
		bestScore.text = "Best: " + PlayerData.GetInstance ().HighScore.ToString () + "m";
		coinsCollected.text = PlayerData.GetInstance ().Coins.ToString ();
		dropletsCollected.text = PlayerData.GetInstance ().Droplets.ToString ();
	}

	void CheckForExit ()
	{
		if (canExit)
			return;
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			OnExitButton ();
		}
	}

	/// <summary>
	/// Listeners are added each time this runs. OnExit and OnCancelExit remove them all, and
	/// canExit blocks a second opening in between.
	/// </summary>
	void OnExitButton ()
	{
		confirmationPanel.gameObject.SetActive (true);
		confirmationPanel.Message.text = "Are you sure you want to quit?";
		confirmationPanel.YesButton.onClick.AddListener (OnExit);
		confirmationPanel.NoButton.onClick.AddListener (OnCancelExit);
		canExit = true;
	}
	void OnExit ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		confirmationPanel.OnClose ();
		Application.runInBackground = false;
		Application.Quit ();
	}
	void OnCancelExit ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		confirmationPanel.OnClose ();
		// Re-enables the Escape check in CheckForExit.
		canExit = false;
	}

	/// <summary>
	/// Adds 200 coins and 2 droplets per call, while OnCurrencyDec sets both to zero; neither
	/// method saves progress.
	/// </summary>
	public void OnCurrencyInc ()
	{
		PlayerData.GetInstance ().Coins += 200;
		PlayerData.GetInstance ().Droplets += 2;
	}
	public void OnCurrencyDec ()
	{
		PlayerData.GetInstance ().Coins = 0;
		PlayerData.GetInstance ().Droplets = 0;
	}
}
