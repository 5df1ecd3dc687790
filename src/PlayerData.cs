/*
 * A lazily created shared instance holding the player's profile: currencies, best distance,
 * settings, upgrades, missions, tutorials, counters, time bonus and leaderboard entries. SaveData
 * keeps it in PlayerPrefs.
 */
using System;
using System.Collections.Generic;

public class PlayerData
{
	private static PlayerData instance;

	private PlayerData()
	{
		SetDefaults ();
	}

	public static PlayerData GetInstance()
	{
		if (instance == null) {
			instance = new PlayerData ();
		}
		return instance;
	}

	public int Coins { get; set; }
	public int Droplets { get; set; }
	public int HighScore { get; set; }
	public bool IsSoundOn { get; set; }
	public bool IsMusicOn { get; set; }
	public PlayerUpgrades ShieldUpgrade { get; private set; }
	public PlayerUpgrades MagnetUpgrade { get; private set; }
	public PlayerUpgrades RollerBladesUpgrade { get; private set; }
	public PlayerUpgrades InvisibilityUpgrade { get; private set; }
	public int MinimumUpgradeCost { get; set; }
	public List<Mission> Missions { get; private set; }
	public List<Mission> RecentlyUnlockedMissions { get; set; }
	public bool PlayedBankTutorial { get; set; }
	public bool PlayedUpgradeTutorial { get; set; }
	public int SessionCount { get; set; }
	public int SessionCountForAD { get; set; }
	public int ShowAdCount { get; set; }
	public int UpgradeShowCount { get; set; }
	public bool CanShowADOnRevive { get; set; }
	public int RocketsUsed { get; set; }
	public int JetPacksUsed { get; set; }
	public int GameCount { get; set; }
	public int TimeBonusReward { get; set; }
	public DateTime NextTimeBonus { get; set; }
	/// <summary>The name the player joined the leaderboard with; empty until then.</summary>
	public string UserName { get; set; }
	public string FbID { get; set; }
	/// <summary>The player's own leaderboard entry, null while not on the leaderboard.</summary>
	public LeaderBoardPlayer LeaderBoardPlayer { get; set; }
	public List<LeaderBoardPlayer> LeaderBoardPlayers { get; set; }
	public List<LeaderBoardPlayer> HigherleaderBoardPlayers { get; set; }

	/// <summary>A new player's profile: nothing earned, sound and music on, every upgrade at level 0
	/// costing the first of UpgradePanel's costs, no mission met.</summary>
	public void SetDefaults()
	{
		Coins = 0;
		Droplets = 0;
		HighScore = 0;
		IsSoundOn = true;
		IsMusicOn = true;
		ShieldUpgrade = new PlayerUpgrades (PlayerUpgrades.PlayerUpgradesTypes.SHIELD, 100);
		MagnetUpgrade = new PlayerUpgrades (PlayerUpgrades.PlayerUpgradesTypes.MAGNET, 500);
		RollerBladesUpgrade = new PlayerUpgrades (PlayerUpgrades.PlayerUpgradesTypes.ROLLERBLADES, 250);
		InvisibilityUpgrade = new PlayerUpgrades (PlayerUpgrades.PlayerUpgradesTypes.INVISIBILITY, 250);
		MinimumUpgradeCost = 100;
		// A reset keeps the list that the missions panel holds, and clears what was met.
		if (Missions != null) {
			Missions.ForEach (m => m.IsUnlocked = false);
		} else {
			Missions = new List<Mission> {
				new Mission ("Run 500 m", Mission.MissionTypes.DISTANCE, 500, 5),
				new Mission ("Crash into a forklift", Mission.MissionTypes.FORKLIFTS, 1, 1),
				new Mission ("Get hit by a missile", Mission.MissionTypes.MISSILES, 1, 1),
				new Mission ("Use 3 power-ups in a run", Mission.MissionTypes.POWERUPS, 3, 5),
				new Mission ("Skate on rollerblades", Mission.MissionTypes.ROLLERBLADES, 1, 2),
				new Mission ("Run with a shield", Mission.MissionTypes.SHIELDS, 1, 2),
				new Mission ("Turn invisible", Mission.MissionTypes.INVISIBILITIES, 1, 2),
				new Mission ("Pull chips with a magnet", Mission.MissionTypes.MAGNETS, 1, 2)
			};
		}
		RecentlyUnlockedMissions = new List<Mission> ();
		PlayedBankTutorial = false;
		PlayedUpgradeTutorial = false;
		SessionCount = 0;
		SessionCountForAD = 0;
		ShowAdCount = 3;
		UpgradeShowCount = 0;
		CanShowADOnRevive = false;
		RocketsUsed = 0;
		JetPacksUsed = 0;
		GameCount = 0;
		TimeBonusReward = 0;
		NextTimeBonus = DateTime.MinValue;
		UserName = string.Empty;
		FbID = string.Empty;
		LeaderBoardPlayer = null;
		LeaderBoardPlayers = new List<LeaderBoardPlayer> ();
		HigherleaderBoardPlayers = new List<LeaderBoardPlayer> ();
	}
}
