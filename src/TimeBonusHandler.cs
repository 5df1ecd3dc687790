/*
 * Sets when the next time bonus is due and how many droplets it gives, and drives TimeBonusPanel:
 * while the panel is open it shows the time left and the reward, and once the bonus is due it has
 * the panel give the reward and sets the next one.
 */
using System;
using UnityEngine;

public class TimeBonusHandler : MonoBehaviour
{
	[SerializeField]
	private TimeBonusPanel timeBonusPanel;

	[SerializeField]
	private float intervalHours = 4f;

	[SerializeField]
	private int dropletReward = 5;

	public void Initialize()
	{
		PlayerData.GetInstance().NextTimeBonus = DateTime.Now.AddHours(intervalHours);
		PlayerData.GetInstance().TimeBonusReward = dropletReward;
	}

	private void Update()
	{
		// Nothing saved yet: the first bonus is set on the first frame, after the menu has loaded
		// the profile.
		if (PlayerData.GetInstance().NextTimeBonus == DateTime.MinValue)
		{
			Initialize();
			SaveData.SaveProgress();
		}

		if (!timeBonusPanel.gameObject.activeInHierarchy)
			return;

		TimeSpan timeLeft = PlayerData.GetInstance().NextTimeBonus - DateTime.Now;
		if (timeLeft <= TimeSpan.Zero)
		{
			timeBonusPanel.GiveReward();
			Initialize();
			SaveData.SaveProgress();
			return;
		}

		timeBonusPanel.NextTimeBonus.text = string.Format("{0}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
		timeBonusPanel.NextRewardCount.text = PlayerData.GetInstance().TimeBonusReward.ToString();
	}
}
