/*
 * Pauses the game by setting Time.timeScale to 0 when the panel is shown. Resume and Main Menu
 * first close the panel, then run their action after half a second. That delay ignores time scale,
 * so it elapses even while the game is frozen.
 */
using UnityEngine;
using System.Collections.Generic;

public class PausePanel : BasePanel
{
	[SerializeField]
	private GameObject pauseButton;

	void OnEnable ()
	{
		Initialize ();
	}

	void Initialize ()
	{
		StartCoroutine (OnOpenAnimation ());
		pauseButton.SetActive (false);
		Time.timeScale = 0f;
	}

	public void OnResume ()
	{
		OnClose ();
		LeanTween.delayedCall (0.5f, ResumeAction).setIgnoreTimeScale (true);
	}
	void ResumeAction ()
	{
		pauseButton.SetActive (true);
		Time.timeScale = 1f;
	}



	void MainMenuAction ()
	{
		// Time.timeScale is global and persists across scene loads, so it is restored before
		// returning to the menu.
		Time.timeScale = 1f;
		// Clears this run's unlocked missions before leaving the scene.
		ResetRecentlyUnlockedMissions ();
		Application.LoadLevel ("MenuScene");
	}
	public void OnMainMenu ()
	{
		OnClose ();
		LeanTween.delayedCall (0.5f, MainMenuAction).setIgnoreTimeScale (true);
	}

	void ResetRecentlyUnlockedMissions ()
	{
		PlayerData.GetInstance ().RecentlyUnlockedMissions = new List<Mission> ();
	}
}
