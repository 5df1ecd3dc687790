/*
 * Drives the in-game HUD and the panels shown after a run ends. While a run is live, Update copies
 * distance, time, coins and droplets from GameData every frame. When EventManager raises game
 * over, the HUD freezes, a death-cam screenshot is taken and the revive panel opens a second
 * later. Closing the revive panel saves the run into PlayerData and then opens, each after half a
 * second, the missions panel, then the upgrade panel, then the retry panel, skipping any that do
 * not apply. Escape and application pause open the pause panel, and Escape also raises a quit
 * confirmation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {

	[SerializeField]
	private Text distanceText;

	[SerializeField]
	private Text timeText;

	[SerializeField]
	private Text coinsText;

	[SerializeField]
	private Text dropletsText;

	[SerializeField]
	private Text missionMessage;

	[SerializeField]
	private GameObject revivePanel;

	[SerializeField]
	private GameObject retryPanel;

	[SerializeField]
	private GameObject upgradePanel;

	[SerializeField]
	private GameObject missionsPanel;

	[SerializeField]
	private GameObject pausePanel;

	[SerializeField]
	private Button pauseButton;

	[SerializeField]
	private GameObject deathCam;

	[SerializeField]
	private ConfirmationPanel confirmationPanel;

	[SerializeField]
	private Scrollbar missionsScrollBar;

	/// <summary>
	/// Seconds added up by TimeUpdate; it stops growing while isGameOver is true.
	/// </summary>
	private float sessionTime;

	/// <summary>
	/// Set by the first game over and cleared by a revive; it blocks repeated game-over handling,
	/// HUD updates and pausing.
	/// </summary>
	private bool isGameOver;

	/// <summary>
	/// True while the quit confirmation is open, so Escape neither reopens it nor adds its
	/// listeners again; OnCancelExit clears it.
	/// </summary>
	private bool canExit;

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled HUD gets no game events.
	/// </summary>
	private void OnEnable ()
	{
		EventManager.GetInstance().OnGameOver += OnGameOver;
		EventManager.GetInstance().OnReviveClose += OnReviveClose;
		EventManager.GetInstance().OnUpgradeCloseInGame += OnUpgradeClose;
		EventManager.GetInstance().OnMissionsCloseInGame += OnMissionsClose;
		EventManager.GetInstance().OnRevive += OnRevive;
	}

	private void OnDisable ()
	{
		EventManager.GetInstance().OnGameOver -= OnGameOver;
		EventManager.GetInstance().OnReviveClose -= OnReviveClose;
		EventManager.GetInstance().OnUpgradeCloseInGame -= OnUpgradeClose;
		EventManager.GetInstance().OnMissionsCloseInGame -= OnMissionsClose;
		EventManager.GetInstance().OnRevive -= OnRevive;
	}

	private void Start ()
	{
		SetHighScore();
		// This coroutine loops for as long as this component lives, showing each newly completed
		// mission in turn.
		StartCoroutine (ShowCompletedMissions());
		UpdateSessionCount ();
	}

	private void UpdateSessionCount ()
	{
		// Adds one to the stored session count each time a game scene's HUD starts.
		PlayerData.GetInstance ().SessionCountForAD ++;
	}

	private void OnReviveClose ()
	{
		// Coins are added to PlayerData before the panel choice below, so IsUpgradePossible
		// compares against the updated balance.
		SavePlayerData();
		if (HasCompletedMissions()) {
			LeanTween.delayedCall (0.5f, ShowMissionsPanel);
		} else {
			if (IsUpgradePossible ()) {
				LeanTween.delayedCall (0.5f, ShowUpgradePanel);
			} else {
				LeanTween.delayedCall (0.5f, ShowRetryPanel);
			}
		}
	}

	private void OnRevive ()
	{
		isGameOver = false;
		pauseButton.gameObject.SetActive (true);
		GameData.GetInstance().GoogleAnalytics.LogEvent("Revive","Revive","ReviveEvent",1);
	}

	private void OnUpgradeClose ()
	{
		LeanTween.delayedCall (0.5f, ShowRetryPanel);
	}

	private void OnMissionsClose ()
	{
		if (IsUpgradePossible ()) {
			LeanTween.delayedCall (0.5f, ShowUpgradePanel);
		} else {
			LeanTween.delayedCall (0.5f, ShowRetryPanel);
		}
	}

	private void OnGameOver ()
	{
		// Game over may be raised more than once; only the first call per life logs the event and
		// starts the sequence.
		if(!isGameOver) {

			GameData.GetInstance().GoogleAnalytics.LogEvent("Death","Death","DeathEvent",1);
			StartCoroutine (AfterGameOver());
			isGameOver = true;
		}
	}

	private IEnumerator AfterGameOver ()
	{
		pauseButton.gameObject.SetActive (false);
		// The screenshot runs in parallel; its 0.2 s delay ends well before the revive panel opens
		// at 1 s.
		StartCoroutine (TakeScreenshot());
		yield return new WaitForSeconds(1.0f);
		ShowRevivePanel ();
	}

	private void ShowRevivePanel ()
	{
		revivePanel.SetActive (true);
	}

	private void ShowRetryPanel ()
	{
		retryPanel.SetActive (true);
	}

	private void ShowUpgradePanel ()
	{
		upgradePanel.SetActive (true);
	}

	private void ShowMissionsPanel ()
	{
		missionsPanel.SetActive (true);
	}

	/// <summary>
	/// Offers the upgrade panel at most once every three calls, after the tutorial has been played.
	/// UpgradeShowCount cycles: 0 runs the coin check and becomes 1; 1 and 2 return false and
	/// advance; 3 is reset to 0, which runs the check again. The result is true only if the coins
	/// reach a cost that is not negative, for example 500 coins against a cost of 300.
	/// </summary>
	private bool IsUpgradePossible ()
	{
		if(!PlayerData.GetInstance ().PlayedUpgradeTutorial) {
			return false;
		}
		if(PlayerData.GetInstance().UpgradeShowCount > 2) {
			PlayerData.GetInstance().UpgradeShowCount = 0;
		}

		if (PlayerData.GetInstance().UpgradeShowCount != 0) {

			PlayerData.GetInstance().UpgradeShowCount ++;
			return false;
		}

		PlayerData.GetInstance().UpgradeShowCount ++;

		int cost = PlayerData.GetInstance ().MinimumUpgradeCost;
		int coins = PlayerData.GetInstance ().Coins;
		if(cost < 0) {
			return false;
		}

		if (coins >= cost) {
			return true;
		}

		return false;
	}

	private bool HasCompletedMissions ()
	{
		System.Collections.Generic.List<Mission> completedMissions = PlayerData.GetInstance ().RecentlyUnlockedMissions;

		if (completedMissions.Count > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Adds this run's coins and droplets to the player's totals and raises HighScore if the
	/// whole-metre distance beats it, then saves. For example, a high score of 120 and a distance
	/// of 150.9 make HighScore 150.
	/// </summary>
	private void SavePlayerData ()
	{
		PlayerData.GetInstance ().Coins += GameData.GetInstance ().CoinsCollected;
		PlayerData.GetInstance ().Droplets += GameData.GetInstance ().DropletsCollected;
		int currentBestScore = PlayerData.GetInstance ().HighScore;
		int distance = (int)GameData.GetInstance ().DistanceTravelled;

		if (distance > currentBestScore) {
			PlayerData.GetInstance ().HighScore = distance;
		}

		SaveData.SaveProgress ();

		// The score is sent only when a leaderboard entry exists and its distance is below the new
		// HighScore, such as an entry of 120 against 150.
		if(PlayerData.GetInstance().LeaderBoardPlayer != null) { 
			if (PlayerData.GetInstance ().LeaderBoardPlayer.Distance < PlayerData.GetInstance ().HighScore) {
				ProfileManager.GetInstance.SubmitScore (PlayerData.GetInstance ().HighScore);
				ProfileManager.GetInstance.SubmitScoreInStorage(PlayerData.GetInstance().HighScore);
			}
		}
	}

	private void SetHighScore ()
	{
		int currentBestScore = PlayerData.GetInstance ().HighScore;
		missionMessage.text = "Best: " + currentBestScore.ToString();
	}

	private void Update ()
	{
		// This runs before the game-over return, so Escape still works on the end-of-run panels.
		CheckForExit ();

		if (isGameOver) {
			return;
		}

		DistanceUpdate ();
		TimeUpdate ();
		CoinsUpdate ();
		DropletsUpdate ();
	}

	private void TimeUpdate ()
	{

		sessionTime += Time.deltaTime;
		// "F0" rounds to whole seconds, so 12.6 shows as "TIME: 13".
		timeText.text = "TIME: "	+ sessionTime.ToString ("F0");
	}


	private void DistanceUpdate ()
	{
		float distance = GameData.GetInstance().DistanceTravelled;
		distanceText.text = distance.ToString ("F0") + " m";
	}

	private void CoinsUpdate ()
	{
		int coins = GameData.GetInstance().CoinsCollected;
		coinsText.text = coins.ToString ();
	}

	private void DropletsUpdate ()
	{
		int droplets = GameData.GetInstance().DropletsCollected;
		dropletsText.text = droplets.ToString();
	}

	/// <summary>
	/// currentID counts the missions already shown. The list is read each frame, and when it holds
	/// more entries than that count, the next one is shown for 7 seconds before the text returns to
	/// the best score.
	/// </summary>
	private IEnumerator ShowCompletedMissions ()
	{
		int currentID = 0;

		while (true) {

			System.Collections.Generic.List<Mission> recentlyUnlockedMissions = PlayerData.GetInstance ().RecentlyUnlockedMissions;
			yield return null;
			if (recentlyUnlockedMissions.Count > currentID) {

				missionMessage.text = "MISSION COMPLETE: " + recentlyUnlockedMissions [currentID].Content;
				StartCoroutine (AutoScroll());
				// Seven seconds covers AutoScroll's 1 s wait plus its two 3 s tweens.
				yield return new WaitForSeconds (7);
				// Stops any tween still running and centres the scrollbar for the next message.
				LeanTween.cancelAll (missionsScrollBar.gameObject);
				missionsScrollBar.value = 0.5f;
				int currentBestScore = PlayerData.GetInstance ().HighScore;
				missionMessage.text = "Best: " + currentBestScore.ToString();
				currentID++;
			}
		}
	}

	/// <summary>
	/// After one second, tweens the scrollbar from its current value to 0 over 3 s, then from 0 to
	/// 1 over the next 3 s.
	/// </summary>
	private IEnumerator AutoScroll ()
	{
		yield return new WaitForSeconds (1.0f);
		float currentAmount = missionsScrollBar.value;
		var startTween = LeanTween.value (missionsScrollBar.gameObject,currentAmount, 0f, 3f);
		// The 3 s delay starts this tween just as the first one finishes.
		var endTween = LeanTween.value (missionsScrollBar.gameObject,0f, 1f, 3f).setDelay(3.0f);
		startTween.setOnUpdate (UpdateScrollBar);
		endTween.setOnUpdate (UpdateScrollBar);
	}

	private void UpdateScrollBar (float _value)
	{
		missionsScrollBar.value = _value;
	}

	private void OnApplicationPause ()
	{	
		if(!isGameOver) {
			OnPauseClick();
		}
	}

	public void OnPauseClick ()
	{
		pausePanel.SetActive (true);
	}

	/// <summary>
	/// Waits for the end of a frame, moves the death camera to the player's x and y and renders it
	/// once. It copies its target texture into a new Texture2D stored in GameData.ScreenShotImage.
	/// </summary>
	private IEnumerator TakeScreenshot ()
	{
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForEndOfFrame();

		deathCam.SetActive (true);
		Vector3 camPos = GameData.GetInstance ().MainAgent.PlayerTransform.position;
		// The camera keeps its own z so it stays at its depth offset from the scene.
		deathCam.transform.position = new Vector3 (camPos.x, camPos.y, deathCam.transform.position.z);
		deathCam.GetComponent<Camera>().Render ();

		RenderTexture renderTexture = deathCam.GetComponent<Camera>().targetTexture;

		// ReadPixels reads from whichever RenderTexture is active, so the camera's target must be
		// made active first.
		RenderTexture.active = renderTexture;
		Texture2D screenShotTex = new Texture2D (renderTexture.width, renderTexture.height);

		screenShotTex.ReadPixels (new Rect (0,0,renderTexture.width,renderTexture.height),0,0);
		screenShotTex.Apply ();

		GameData.GetInstance ().ScreenShotImage = screenShotTex;
	
		// Restores the default render target and hides the camera again.
		RenderTexture.active = null;
		deathCam.SetActive (false);
	}


	private void CheckForExit ()
	{
		if(canExit) {
			return;
		}
				
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// The game is paused first so it does not keep running behind the confirmation.
			if(!isGameOver) {
				OnPauseClick();
			}
			OnExitButton();
		}
	}

	private void OnExitButton ()
	{
		confirmationPanel.gameObject.SetActive (true);
		confirmationPanel.Message.text = "Are you sure you want to quit?";
		// Listeners are added each time the dialog opens; both handlers remove them all, so they
		// never stack up.
		confirmationPanel.YesButton.onClick.AddListener (OnExit);
		confirmationPanel.NoButton.onClick.AddListener (OnCancelExit);
		canExit = true;
	}


	private void OnExit ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		confirmationPanel.OnClose ();
		// Clears runInBackground, then asks the application to quit.
		Application.runInBackground = false;
		Application.Quit ();
	}

	private void OnCancelExit ()
	{
		confirmationPanel.YesButton.onClick.RemoveAllListeners ();
		confirmationPanel.NoButton.onClick.RemoveAllListeners ();
		confirmationPanel.OnClose ();
		canExit = false;
	}
}
