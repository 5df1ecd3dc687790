/*
 * Keeps the player's profile in PlayerPrefs: SaveProgress writes it, LoadProgress reads it back
 * over the defaults, ClearProgress erases it and puts the defaults back.
 */
using System;
using UnityEngine;

public static class SaveData
{
	/// <summary>
	/// Every profile field except the leaderboard entries is written. Booleans become 1 or 0, and
	/// PlayerPrefs.Save at the end writes all the keys to disk.
	/// </summary>
	public static void SaveProgress()
	{
		PlayerData data = PlayerData.GetInstance ();
		PlayerPrefs.SetInt ("Coins", data.Coins);
		PlayerPrefs.SetInt ("Droplets", data.Droplets);
		PlayerPrefs.SetInt ("HighScore", data.HighScore);
		PlayerPrefs.SetInt ("IsSoundOn", data.IsSoundOn ? 1 : 0);
		PlayerPrefs.SetInt ("IsMusicOn", data.IsMusicOn ? 1 : 0);
		SaveUpgrade ("Shield", data.ShieldUpgrade);
		SaveUpgrade ("Magnet", data.MagnetUpgrade);
		SaveUpgrade ("RollerBlades", data.RollerBladesUpgrade);
		SaveUpgrade ("Invisibility", data.InvisibilityUpgrade);
		PlayerPrefs.SetInt ("MinimumUpgradeCost", data.MinimumUpgradeCost);
		// Missions are keyed by their index in the list (Mission0, Mission1 and so on), so
		// reordering the list in SetDefaults moves saved progress onto other missions.
		for (int i = 0; i < data.Missions.Count; i++) {
			PlayerPrefs.SetInt ("Mission" + i, data.Missions [i].IsUnlocked ? 1 : 0);
		}
		PlayerPrefs.SetInt ("PlayedBankTutorial", data.PlayedBankTutorial ? 1 : 0);
		PlayerPrefs.SetInt ("PlayedUpgradeTutorial", data.PlayedUpgradeTutorial ? 1 : 0);
		PlayerPrefs.SetInt ("SessionCount", data.SessionCount);
		PlayerPrefs.SetInt ("SessionCountForAD", data.SessionCountForAD);
		PlayerPrefs.SetInt ("ShowAdCount", data.ShowAdCount);
		PlayerPrefs.SetInt ("UpgradeShowCount", data.UpgradeShowCount);
		PlayerPrefs.SetInt ("CanShowADOnRevive", data.CanShowADOnRevive ? 1 : 0);
		PlayerPrefs.SetInt ("RocketsUsed", data.RocketsUsed);
		PlayerPrefs.SetInt ("JetPacksUsed", data.JetPacksUsed);
		PlayerPrefs.SetInt ("GameCount", data.GameCount);
		PlayerPrefs.SetInt ("TimeBonusReward", data.TimeBonusReward);
		// PlayerPrefs has no long type, so the ticks are stored as text.
		PlayerPrefs.SetString ("NextTimeBonus", data.NextTimeBonus.Ticks.ToString ());
		PlayerPrefs.SetString ("UserName", data.UserName);
		PlayerPrefs.SetString ("FbID", data.FbID);
		PlayerPrefs.Save ();
	}

	public static void LoadProgress()
	{
		// Each read falls back on the value already in memory, so a missing key keeps the default
		// that SetDefaults set when the instance was created.
		PlayerData data = PlayerData.GetInstance ();
		data.Coins = PlayerPrefs.GetInt ("Coins", data.Coins);
		data.Droplets = PlayerPrefs.GetInt ("Droplets", data.Droplets);
		data.HighScore = PlayerPrefs.GetInt ("HighScore", data.HighScore);
		data.IsSoundOn = PlayerPrefs.GetInt ("IsSoundOn", data.IsSoundOn ? 1 : 0) == 1;
		data.IsMusicOn = PlayerPrefs.GetInt ("IsMusicOn", data.IsMusicOn ? 1 : 0) == 1;
		LoadUpgrade ("Shield", data.ShieldUpgrade);
		LoadUpgrade ("Magnet", data.MagnetUpgrade);
		LoadUpgrade ("RollerBlades", data.RollerBladesUpgrade);
		LoadUpgrade ("Invisibility", data.InvisibilityUpgrade);
		data.MinimumUpgradeCost = PlayerPrefs.GetInt ("MinimumUpgradeCost", data.MinimumUpgradeCost);
		for (int i = 0; i < data.Missions.Count; i++) {
			data.Missions [i].IsUnlocked = PlayerPrefs.GetInt ("Mission" + i, data.Missions [i].IsUnlocked ? 1 : 0) == 1;
		}
		data.PlayedBankTutorial = PlayerPrefs.GetInt ("PlayedBankTutorial", data.PlayedBankTutorial ? 1 : 0) == 1;
		data.PlayedUpgradeTutorial = PlayerPrefs.GetInt ("PlayedUpgradeTutorial", data.PlayedUpgradeTutorial ? 1 : 0) == 1;
		data.SessionCount = PlayerPrefs.GetInt ("SessionCount", data.SessionCount);
		data.SessionCountForAD = PlayerPrefs.GetInt ("SessionCountForAD", data.SessionCountForAD);
		data.ShowAdCount = PlayerPrefs.GetInt ("ShowAdCount", data.ShowAdCount);
		data.UpgradeShowCount = PlayerPrefs.GetInt ("UpgradeShowCount", data.UpgradeShowCount);
		data.CanShowADOnRevive = PlayerPrefs.GetInt ("CanShowADOnRevive", data.CanShowADOnRevive ? 1 : 0) == 1;
		data.RocketsUsed = PlayerPrefs.GetInt ("RocketsUsed", data.RocketsUsed);
		data.JetPacksUsed = PlayerPrefs.GetInt ("JetPacksUsed", data.JetPacksUsed);
		data.GameCount = PlayerPrefs.GetInt ("GameCount", data.GameCount);
		data.TimeBonusReward = PlayerPrefs.GetInt ("TimeBonusReward", data.TimeBonusReward);
		// A stored string that is not a whole number makes long.Parse throw. With nothing saved,
		// the default MinValue round-trips as 0 ticks, which TimeBonusHandler treats as no bonus
		// set yet.
		data.NextTimeBonus = new DateTime (long.Parse (PlayerPrefs.GetString ("NextTimeBonus", data.NextTimeBonus.Ticks.ToString ())));
		data.UserName = PlayerPrefs.GetString ("UserName", data.UserName);
		data.FbID = PlayerPrefs.GetString ("FbID", data.FbID);
		// The entry is rebuilt from the saved name with rank "-", as OnUserCreated makes it, and
		// an entry already in memory is kept.
		if (data.LeaderBoardPlayer == null && data.UserName != string.Empty) {
			data.LeaderBoardPlayer = new LeaderBoardPlayer { Name = data.UserName, Rank = "-", FbID = data.FbID };
		}
	}

	public static void ClearProgress()
	{
		// DeleteAll removes every PlayerPrefs key of the app, not only the ones written here.
		// SetDefaults then resets memory, keeping the same Missions list object.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save ();
		PlayerData.GetInstance ().SetDefaults ();
	}

	private static void SaveUpgrade(string _key, PlayerUpgrades _upgrade)
	{
		// Keys join the upgrade's name with Level or Cost, as in ShieldLevel. MaxLevel is not
		// stored.
		PlayerPrefs.SetInt (_key + "Level", _upgrade.CurrentLevel);
		PlayerPrefs.SetInt (_key + "Cost", _upgrade.CurrentUpgradeCost);
	}

	private static void LoadUpgrade(string _key, PlayerUpgrades _upgrade)
	{
		// A loaded level is used as it is, with no check against MaxLevel.
		_upgrade.CurrentLevel = PlayerPrefs.GetInt (_key + "Level", _upgrade.CurrentLevel);
		_upgrade.CurrentUpgradeCost = PlayerPrefs.GetInt (_key + "Cost", _upgrade.CurrentUpgradeCost);
	}
}
