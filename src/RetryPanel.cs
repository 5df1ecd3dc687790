/*
 * Shows the run result after a game ends: collected coins, droplets and distance. It may show an
 * ad when first started. Closing goes back to the menu and retrying reloads the current scene,
 * each half a second after the close animation begins. Both paths clear the recently unlocked
 * missions first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RetryPanel : BasePanel
{
	[SerializeField]
	private Text droplets;
	[SerializeField]
	private Text coins;
	[SerializeField]
	private Text distance;

	void Start ()
	{
        ShowAd();
	}
    void ShowAd()
    {
        // An ad shows only when the session counter is a non-zero multiple of ShowAdCount. With
        // ShowAdCount 3, a counter of 6 shows one and resets the counter to 0.
        if (PlayerData.GetInstance().SessionCountForAD % PlayerData.GetInstance().ShowAdCount == 0 &&
            PlayerData.GetInstance().SessionCountForAD != 0)
        {
            GameData.GetInstance().AdsMngr.WatchAdOnRetry();
            PlayerData.GetInstance().SessionCountForAD = 0;
            GameData.GetInstance().AdsMngr.SetShowAdCount();
        }
    }

	void OnEnable ()
	{
		Initialize ();
	}

	void Initialize ()
	{
		StartCoroutine (OnOpenAnimation ());
		SetCount (coins, GameData.GetInstance ().CoinsCollected);
		SetCount (droplets, GameData.GetInstance ().DropletsCollected);
		SetDistance ();
	}

	void SetDistance ()
	{
		// The distance is truncated, not rounded, so 123.9 becomes Run: 123 m.
		int distanceTravlled = (int)GameData.GetInstance ().DistanceTravelled;
		string distanceText = "Run: " + distanceTravlled.ToString () + " m";
		distance.text = distanceText;
	}
	/// <summary>
	/// Any close through this override also loads the menu scene.
	/// </summary>
	public override void OnClose ()
	{
		base.OnClose ();
		LeanTween.delayedCall (0.5f, MenuAction);
	}



	void RetryAction ()
	{
        GameData.GetInstance().GoogleAnalytics.LogEvent("Retry", "Retry", "RetryEvent", 1);

		ResetRecentlyUnlockedMissions ();
		Application.LoadLevel (Application.loadedLevel);
	}

	void MenuAction ()
	{
		ResetRecentlyUnlockedMissions ();
		Application.LoadLevel ("MenuScene");
	}
	public void OnRetry ()
	{
		// Calls base.OnClose directly to skip the override above, which would load the menu
		// instead of retrying.
		base.OnClose ();
		LeanTween.delayedCall (0.5f, RetryAction);
	}

	void ResetRecentlyUnlockedMissions ()
	{
		PlayerData.GetInstance ().RecentlyUnlockedMissions = new List<Mission> ();
	}
}
