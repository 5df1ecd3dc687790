/*
 * Shows the leaderboard and the player's own entry. On enable it shows the loading indicator and
 * subscribes to EventManager, then asks ProfileManager for the player and the board. The board
 * event builds one row per player. Photo events then fill in pictures for the rows whose Facebook
 * id matches. Disabling the panel destroys the rows and unsubscribes. When offline, a message
 * popup is shown instead, and closing that popup also closes this panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LeaderboardPanel : BasePanel {

	[SerializeField]
	private Text droplets;

	[SerializeField]
	private Text coins;


	[SerializeField]
	private GameObject leaderBoardPrefab;

	[SerializeField]
	private Transform contentPanel;
 
	private LeaderBoardPlayer leaderBoardPlayer;

	[SerializeField]
	private Text playerRank;

	[SerializeField]
	private Text playerName;

	[SerializeField]
	private Text playerDistance;

	[SerializeField]
	private Image playerProfileImage;

	[SerializeField]
	private MessagePanel messagePanel;

	[SerializeField]
	private GameObject loading;


	/// <summary>
	/// The player list kept from the last board event; rows in leaderBoardUIs share its indexes.
	/// </summary>
	private List<LeaderBoardPlayer> leaderBoardPlayers = new List<LeaderBoardPlayer>();

	/// <summary>
	/// Row instances built from the prefab, one per player, in the same order as
	/// leaderBoardPlayers.
	/// </summary>
	private List<LeaderboardUI> leaderBoardUIs = new List<LeaderboardUI>();

	private void Start ()
	{
	}

	private void OnEnable ()
	{
		loading.SetActive (true);
		StartCoroutine (OnOpenAnimation());
		UpdatePanel ();
		EventManager.GetInstance().OnLeaderBoardPlayerProfile += OnPlayerProfile;
		EventManager.GetInstance().OnLeaderBoard += OnLeaderBoard;
		EventManager.GetInstance().OnFBPhoto += OnFBPhoto;

		Initialize ();
	}

	private void OnDisable ()
	{
		ClearLeaderBoard ();

		EventManager.GetInstance().OnLeaderBoardPlayerProfile -= OnPlayerProfile;
		EventManager.GetInstance().OnLeaderBoard -= OnLeaderBoard;
		EventManager.GetInstance().OnFBPhoto -= OnFBPhoto;
	}

	private void UpdatePanel ()
	{
		SetCount (droplets, PlayerData.GetInstance ().Droplets);
		SetCount (coins, PlayerData.GetInstance ().Coins);
	}

	/// <summary>
	/// Destroys every row object, then starts a new empty list.
	/// </summary>
	private void ClearLeaderBoard ()
	{
		for (int i = 0; i < leaderBoardUIs.Count; i ++) {
			Destroy (leaderBoardUIs[i].gameObject);
		}

		leaderBoardUIs = new List<LeaderboardUI>();
	}
	private void OnLeaderBoard ()
	{
		// Each player produces one row with distance, rank and name, and the loading indicator is
		// hidden once all rows are built.
		leaderBoardPlayers = PlayerData.GetInstance ().LeaderBoardPlayers;

		leaderBoardUIs = new List<LeaderboardUI> ();
	
		for(int i = 0; i < leaderBoardPlayers.Count; i ++) {
			GameObject leaderTemp  = Instantiate(leaderBoardPrefab) as GameObject;
			LeaderboardUI leaderUI = leaderTemp.GetComponent<LeaderboardUI>();
			leaderUI.DistanceText.text = leaderBoardPlayers[i].Distance.ToString() + "m";
			leaderUI.RankText.text = leaderBoardPlayers[i].Rank;
			leaderUI.UserNameText.text = leaderBoardPlayers[i].Name.ToString();

			// Only the top row shows the HardDrive object.
			if(i == 0) {
				leaderUI.HardDrive.SetActive(true);
			}

			// This lookup is what leads to OnFBPhoto events for the rows.
			ProfileManager.GetInstance.FindFBIDByUserName(leaderBoardPlayers[i].Name);
			// SetParent keeps the world transform by default, so the scale is reset to one to fit
			// the content panel.
			leaderUI.transform.SetParent(contentPanel);
			leaderUI.transform.localScale = Vector3.one;
			leaderBoardUIs.Add(leaderUI);
		}

		loading.SetActive (false);
		MenuData.GetInstance ().GoogleAnalytics.LogEvent ("LeaderBoard", "LeaderBoard", "LeaderBoardEvent", 1);

	}

	/// <summary>
	/// Loads the picture into the first row whose player has this Facebook id; this relies on rows
	/// and players sharing indexes.
	/// </summary>
	private void OnFBPhoto (string _fbID)
	{
		for(int i = 0; i < leaderBoardPlayers.Count; i ++) {
			if(leaderBoardPlayers[i].FbID == _fbID) {
				StartCoroutine(UpdateProfilePictureTexture(_fbID,leaderBoardUIs[i].ProfileImage));
				break;
			}
		}
	}

	private void OnPlayerProfile ()
	{
		leaderBoardPlayer = PlayerData.GetInstance ().LeaderBoardPlayer;

		playerDistance.text = leaderBoardPlayer.Distance.ToString () + "m";
		playerRank.text = leaderBoardPlayer.Rank;
		playerName.text = leaderBoardPlayer.Name.ToString ();

		// The player's picture is requested only when a Facebook id is stored and not empty.
		if (PlayerData.GetInstance ().FbID != null && PlayerData.GetInstance ().FbID != string.Empty) {
			StartCoroutine (UpdateProfilePictureTexture (PlayerData.GetInstance ().FbID, playerProfileImage));
		}	
		
	}


	/// <summary>
	/// Requests the small Facebook profile picture for the id. It waits for the download and, only
	/// if it finished with no error, sets the image to a sprite of the whole texture with its pivot
	/// at the bottom-left.
	/// </summary>
	private IEnumerator UpdateProfilePictureTexture(string FBID,Image image)
	{
		string pictureURL = string.Empty;
		
		pictureURL = "https://graph.facebook.com/" + FBID + "/picture?type=small&return_ssl_resources=1";
		
		WWW www = new WWW(pictureURL);
		
		yield return www;
		
		if (www.isDone && string.IsNullOrEmpty(www.error))
		{
			image.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, www.texture.width, www.texture.height), new Vector2());
		}
	}


	/// <summary>
	/// When offline, neither request is made, so the loading indicator stays on behind the message
	/// popup.
	/// </summary>
	private void Initialize ()
	{
		if (!SocialIntegration.CheckForInternetConnection ()) {
			OfflineMessagePopup ();
			return;
		}

		ProfileManager.GetInstance.ShowPlayer ();
		ProfileManager.GetInstance.ShowLeaderBoardPlayers ();
	}

	private void OfflineMessagePopup ()
	{
		messagePanel.gameObject.SetActive (true);
		messagePanel.Message.text = "Check internet connection \n and try again";
		// The close button closes this panel, and its listeners are cleared in
		// OnCloseOfflineMessagePopup so they do not stack up across openings.
		messagePanel.CloseButton.onClick.AddListener (OnCloseOfflineMessagePopup);
	}

	private void OnCloseOfflineMessagePopup ()
	{
		OnClose ();
		messagePanel.CloseButton.onClick.RemoveAllListeners ();
	}


}
