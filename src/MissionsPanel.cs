/*
 * Shows the mission list and the rewards for newly completed missions. Awake builds one row per
 * mission once: all missions in the menu, or only recently unlocked ones in GameScene. Each enable
 * refreshes the counters and check marks, then starts GiveRewards. GiveRewards adds the droplet
 * rewards, saves, and animates a reward badge that grows, flies to the droplet counter and shrinks
 * before the counter updates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MissionsPanel : BasePanel
{
	[SerializeField]
	private Text droplets;
	[SerializeField]
	private Text coins;
	[SerializeField]
	private GameObject missionPrefab;
	[SerializeField]
	private Transform contentPanel;
	/// <summary>
	/// The two lists are parallel, with missionUIs[i] showing missions[i], so UpdatePanel relies on
	/// both having the same count.
	/// </summary>
	List<Mission> missions;        //grab missions from profile data
	List<MissionUI> missionUIs;

	[SerializeField]
	private GameObject dropletReward;
	[SerializeField]
	private Text dropletRewardCount;

	void OnEnable ()
	{
		StartCoroutine (OnOpenAnimation ());
		// Awake runs before the first OnEnable, so missionUIs already exists when UpdatePanel
		// reads it.
		UpdatePanel ();
		StartCoroutine (GiveRewards ());
		// Resets the badge to the centre at zero scale, which keeps it hidden until GiveRewards
		// grows it.
		dropletReward.transform.localPosition = Vector2.zero;
		dropletReward.transform.localScale = Vector2.zero;
	}
	void Awake ()
	{
		Initialize ();
	}

	void UpdatePanel ()
	{
		SetCount (droplets, PlayerData.GetInstance ().Droplets);
		SetCount (coins, PlayerData.GetInstance ().Coins);
		for (int i = 0; i < missionUIs.Count; i++)
		{
			missionUIs [i].Check.SetActive (missions [i].IsUnlocked);
			missionUIs [i].RewardContent.SetActive (!missions [i].IsUnlocked);
		}
	}
	IEnumerator GiveRewards ()
	{
		// Waits one frame before reading the recently unlocked list.
		yield return null;
		List<Mission> recentlyUnlockedMissions = PlayerData.GetInstance ().RecentlyUnlockedMissions;
		if (recentlyUnlockedMissions.Count != 0)
		{

			// This is the sum shown on the badge; rewards of 3 and 5 add 8 droplets and show 8.
			int dropletsRewardCount = 0;
			for (int i = 0; i < recentlyUnlockedMissions.Count; i++)
			{
				PlayerData.GetInstance ().Droplets += recentlyUnlockedMissions [i].DropletReward;
				dropletsRewardCount += recentlyUnlockedMissions [i].DropletReward;
			}
			// Saves right after the droplets are added, before any animation runs.
			SaveData.SaveProgress ();
			yield return new WaitForSeconds (1f);
			dropletRewardCount.text = dropletsRewardCount.ToString ();
			Vector2 scale = new Vector2 (1f, 1f);
			// The badge grows for one second. After that, the move to the droplet counter and the
			// shrink run together over the next second.
			LTDescr scaleTween = LeanTween.scale (dropletReward, scale, 1f);
			yield return new WaitForSeconds (1f);
			dropletReward.transform.localScale = new Vector2 (1, 1);
			LTDescr moveTween = LeanTween.move (dropletReward, droplets.transform.position, 1f);
			moveTween.setOnComplete (OnCompletedDropletRewardMoveTween);
			scale = new Vector2 (0f, 0f);
			scaleTween = LeanTween.scale (dropletReward, scale, 1f);
			scaleTween.setOnComplete (OnCompletedDropletRewardScaleTween);
			yield return new WaitForSeconds (1f);
			// The counter is only refreshed after the badge arrives, so the new total appears as
			// it lands.
			SetCount (droplets, PlayerData.GetInstance ().Droplets);
		}
	}

	void OnCompletedDropletRewardScaleTween ()
	{
		dropletReward.transform.localScale = new Vector2 (0, 0);
	}

	void OnCompletedDropletRewardMoveTween ()
	{

		dropletReward.transform.position = droplets.transform.position;
	}
	void Initialize ()
	{
		missions = PlayerData.GetInstance ().Missions;
		// During gameplay, only missions unlocked this run are listed.
		if (Application.loadedLevelName == "GameScene")
		{
			missions = PlayerData.GetInstance ().RecentlyUnlockedMissions;
		}
		missionUIs = new List<MissionUI> ();
		for (int i = 0; i < missions.Count; i++)
		{
			GameObject go = Instantiate (missionPrefab) as GameObject;
			MissionUI mUI = go.GetComponent<MissionUI> ();
			mUI.ContentText.text = missions [i].Content;
			mUI.Check.SetActive (missions [i].IsUnlocked);
			mUI.RewardContent.SetActive (!missions [i].IsUnlocked);
			mUI.DropletReward.text = missions [i].DropletReward.ToString ();
			mUI.transform.SetParent (contentPanel);
			mUI.transform.localScale = Vector3.one;
			missionUIs.Add (mUI);
		}
	}

	/// <summary>
	/// Dispatches the in-game close event before closing the panel.
	/// </summary>
	public void OnCloseInGame ()
	{

		EventManager.GetInstance ().DispatchOnMissionsCloseInGame ();
		OnClose ();
	}
}
