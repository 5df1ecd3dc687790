// The rules, branches and error paths the menu's jobs rest on: upgrades and their costs, the bank
// and its ad, saving, the time bonus, joining the leaderboard, offline answers, tutorials, quitting.
using System;
using com.shephertz.app42.paas.sdk.csharp;
using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuRuleTests : GameTest
{
    /// <summary>
    /// Saves the coins and the name before the menu loads, so the scene reads them from the save.
    /// MenuTests shows that the join panel stays hidden once a name is saved.
    /// </summary>
    static void OpenMenu(int coins = 0)
    {
        Player.Coins = coins;
        Player.UserName = "Runner";
        SaveData.SaveProgress();
        Load(Scenes.Menu);
    }

    [Fact]
    public void Upgrades_refuse_without_chips_and_once_full()
    {
        // At 50 chips the Shield's first level, which costs 100, is refused, and neither the level
        // nor the chips change.
        OpenMenu(50);
        Click("Upgrades");
        Click("UpgradeShield");
        Assert.Equal("Not enough chips!", Text("MessagePanelText"));
        Assert.Equal(0, Player.ShieldUpgrade.CurrentLevel);
        Assert.Equal(50, Player.Coins);
        // Magnet is one level short of full and costs exactly the 5000 chips held. The click buys
        // level 5, which leaves 0 chips, the FULL label and a full slider (5 of 5). The second
        // click is refused and takes nothing.
        Player.MagnetUpgrade.CurrentLevel = 4;
        Player.MagnetUpgrade.CurrentUpgradeCost = 5000;
        Player.Coins = 5000;
        Click("UpgradeMagnet");
        Run(1.1f);
        Assert.Equal("FULL", Text("MagnetCost"));
        Assert.Equal(1f, GameObject.Find("MagnetSlider").GetComponent<Image>().fillAmount, 3);
        Click("UpgradeMagnet");
        Assert.Equal("Fully Upgraded!", Text("MessagePanelText"));
        Assert.Equal(0, Player.Coins);
    }

    [Fact]
    public void The_minimum_upgrade_cost_is_the_cheapest_next_level_and_minus_one_when_all_are_full()
    {
        // Five levels each of Shield, Magnet and RollerBlades fill them. The cheapest next level
        // is then Invisibility's first, 250. Filling Invisibility too gives -1. The chips left are
        // 100000 minus the four five-level totals of 3850, 10500, 7750 and 7750, which is 70150.
        OpenMenu(100000);
        Click("Upgrades");
        foreach (string kind in new[] { "Shield", "Magnet", "RollerBlades" })
            for (int i = 0; i < 5; i++)
            {
                Click("Upgrade" + kind);
                Run(1.1f);
            }
        Assert.Equal(250, Player.MinimumUpgradeCost);
        for (int i = 0; i < 5; i++)
        {
            Click("UpgradeInvisibility");
            Run(1.1f);
        }
        Assert.Equal(-1, Player.MinimumUpgradeCost);
        Assert.Equal(100000 - 3850 - 10500 - 7750 - 7750, Player.Coins);
    }

    [Fact]
    public void The_bank_says_when_chips_are_short()
    {
        // 99 chips is one short of the 100 that Offer1 costs, so coins and droplets stay (99, 0).
        OpenMenu(99);
        Click("Bank");
        Click("Offer1");
        Assert.Equal("You do not have enough chips!", Text("MessagePanelText"));
        Assert.Equal((99, 0), (Player.Coins, Player.Droplets));
    }

    [Fact]
    public void The_bank_ad_fails_offline_and_gives_nothing_when_skipped()
    {
        // Offline, WatchAd only shows the connection message. Once online, a skipped ad shows the
        // failure text and gives nothing. The extra Step lets the ad's result arrive before the
        // text is read.
        OpenMenu();
        Click("Bank");
        Click("WatchAd");
        Assert.Equal("Please check internet connection", Text("MessagePanelText"));
        Click("MessageClose");
        Online();
        Advertisement.Result = ShowResult.Skipped;
        Run(0.6f);
        Click("WatchAd");
        Host.Step();
        Assert.Equal("Oops! Watch Ad wasn't successful", Text("MessagePanelText"));
        Click("MessageClose");
        Assert.Equal(0, Player.Coins);
    }

    [Fact]
    public void Loading_with_nothing_saved_makes_no_player_and_a_save_comes_back_whole()
    {
        // With nothing saved, loading leaves no leaderboard player.
        SaveData.LoadProgress();
        Assert.Null(Player.LeaderBoardPlayer);

        Player.Coins = 12;
        Player.IsMusicOn = false;
        Player.RollerBladesUpgrade.CurrentLevel = 2;
        Player.RollerBladesUpgrade.CurrentUpgradeCost = 1000;
        Player.Missions[3].IsUnlocked = true;
        Player.PlayedBankTutorial = true;
        Player.NextTimeBonus = new DateTime(2030, 1, 2, 3, 4, 5);
        Player.UserName = "Runner";
        Player.FbID = "fb-1";
        // SetDefaults wipes memory between the save and the load, so every asserted value must
        // have come back from the save. This includes the leaderboard player, which is rebuilt
        // from the saved name and Facebook id.
        SaveData.SaveProgress();
        Player.SetDefaults();
        SaveData.LoadProgress();
        Assert.Equal((12, false, 2, 1000), (Player.Coins, Player.IsMusicOn, Player.RollerBladesUpgrade.CurrentLevel, Player.RollerBladesUpgrade.CurrentUpgradeCost));
        Assert.True(Player.Missions[3].IsUnlocked && Player.PlayedBankTutorial);
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), Player.NextTimeBonus);
        Assert.Equal(("Runner", "fb-1"), (Player.LeaderBoardPlayer.Name, Player.LeaderBoardPlayer.FbID));

        // Clearing zeroes the coins in memory and removes the saved "Coins" key itself.
        SaveData.ClearProgress();
        Assert.Equal(0, Player.Coins);
        Assert.False(PlayerPrefs.HasKey("Coins"));
    }

    [Fact]
    public void Saved_sound_and_music_settings_are_obeyed_from_the_start()
    {
        // Both settings are saved off, then wiped in memory, so the menu must read them from the
        // save. Source 0 (music) plays muted. Source 1 (effects) plays no one-shot when Settings
        // is clicked. Music then unmutes source 0.
        Player.IsSoundOn = false;
        Player.IsMusicOn = false;
        SaveData.SaveProgress();
        Player.SetDefaults();
        Load(Scenes.Menu);
        Run(0.1f);
        AudioSource[] sources = GameObject.Find("SoundManager").GetComponents<AudioSource>();
        Assert.True(sources[0].isPlaying && sources[0].mute);
        Click("Settings");
        Assert.Empty(sources[1].oneShots);
        Click("Music");
        Assert.False(sources[0].mute);
    }

    [Fact]
    public void Reset_is_cancelled_with_No_and_restarts_the_time_bonus_with_Yes()
    {
        // No keeps the 500 chips. The bonus is then moved one minute ahead, so that Yes visibly
        // restarts it about four hours out. Yes also returns sound to ON and chips to 0.
        OpenMenu(500);
        Click("Settings");
        Click("Reset");
        Click("No");
        Assert.Equal(500, Player.Coins);
        Player.NextTimeBonus = DateTime.Now.AddMinutes(1);
        Run(0.6f);
        Click("Reset");
        Click("Yes");
        Assert.InRange(Player.NextTimeBonus, DateTime.Now.AddHours(3.9), DateTime.Now.AddHours(4));
        Assert.Equal("SFX: ON", Text("SoundText"));
        Assert.Equal("0", Text("SettingsChips"));
    }

    [Fact]
    public void The_time_bonus_waits_until_it_is_due()
    {
        // A bonus 90 seconds away shows as 0:01:29 once a moment has passed, so the countdown
        // drops part-seconds. Five seconds later it is still not due: no droplets are given and
        // the next reward is still shown.
        OpenMenu();
        Player.NextTimeBonus = DateTime.Now.AddSeconds(90);
        Click("TimeBonus");
        Assert.Equal("0:01:29", Text("NextTimeBonus"));
        Run(5f);
        Assert.Equal(0, Player.Droplets);
        Assert.True(Shown("NextReward"));
    }

    [Fact]
    public void A_taken_name_gets_a_free_suggestion()
    {
        // "Runner" is created straight on the App42 server, so the menu's Join finds it taken. It
        // offers Runner plus digits, and nothing is saved until Join is clicked again with that
        // suggestion in the field.
        Online();
        Load(Scenes.Menu);
        App42API.BuildUserService().CreateUser("Runner", "x", "x@x", null);
        Host.Step();
        Click("Join");
        Run(0.2f);
        string suggested = ProfileManager.GetInstance.SuggestedUsername;
        Assert.Matches("^Runner[0-9]+$", suggested);
        Assert.Equal("Username already exists! Try \"" + suggested + "\"", Text("UserNameError"));
        Assert.Equal(string.Empty, Player.UserName);
        GameObject.Find("NameField").GetComponent<InputField>().text = suggested;
        Click("Join");
        Run(0.2f);
        Assert.Equal(suggested, Player.UserName);
    }

    [Fact]
    public void Joining_with_Facebook_keeps_its_id_and_logging_out_forgets_both()
    {
        Online();
        Load(Scenes.Menu);
        Soomla.Profile.SoomlaProfile.Fails = true;
        Click("JoinFacebook");
        Run(0.2f);
        Assert.Equal(string.Empty, Player.UserName);
        Soomla.Profile.SoomlaProfile.Fails = false;
        Click("JoinFacebook");
        Run(0.7f);
        Assert.Equal(("Player-stand-in-device", "fb-stand-in-device"), (Player.UserName, Player.FbID));
        Assert.False(Shown("JoinLeaderboardPanel"));
        ProfileManager.GetInstance.Logout();
        Assert.Equal((string.Empty, string.Empty), (PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("FbID")));
        Assert.False(Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.FACEBOOK));
        Assert.False(ProfileManager.GetInstance.IsUserLoggedIn());
    }

    [Fact]
    public void Offline_the_join_and_leaderboard_panels_ask_to_check_the_connection()
    {
        // Offline, Join and Leaderboard each show the connection message instead of acting, and
        // the leaderboard panel never opens.
        Load(Scenes.Menu);
        Click("Join");
        Assert.Equal("Check internet connection \n and try again", Text("MessagePanelText"));
        Assert.Equal(string.Empty, Player.UserName);
        Click("MessageClose");
        Run(0.6f);
        Click("Leaderboard");
        Assert.Equal("Check internet connection \n and try again", Text("MessagePanelText"));
        Click("MessageClose");
        Run(0.6f);
        Assert.False(Shown("LeaderboardPanel"));
    }

    [Fact]
    public void The_upgrade_tutorial_follows_once_an_upgrade_is_affordable()
    {
        // The bank tutorial is already played, and 99 chips buy no upgrade, so after 4.5 s no
        // tutorial appears. CurrencyInc adds 200 chips, making 299, which is enough for Shield's
        // 100. The upgrade tutorial then shows and disables Bank, and opening Upgrades ends it for
        // good.
        Player.PlayedBankTutorial = true;
        OpenMenu(99);
        Run(4.5f);
        Assert.False(Shown("MenuTutorialPanel"));
        Click("CurrencyInc");
        Run(1.1f);
        Assert.True(Shown("MenuTutorialPanel"));
        Assert.False(GameObject.Find("Bank").GetComponent<Button>().enabled);
        Click("Upgrades");
        Run(0.1f);
        Assert.False(Shown("MenuTutorialPanel"));
        Assert.True(Player.PlayedUpgradeTutorial);
    }

    [Fact]
    public void No_goes_back_from_quitting_and_the_ready_icons_follow_the_chips()
    {
        // At 150 chips the bank icon shows behind the quit question. CurrencyDec drops coins and
        // droplets to 0, which hides both ready icons.
        OpenMenu(150);
        Host.Key(KeyCode.Escape);
        Host.Step();
        Click("No");
        Assert.False(Host.QuitRequested);
        Run(0.6f);
        Host.Key(KeyCode.Escape);
        Host.Step();
        Assert.True(Shown("ConfirmationPanel"));
        Assert.True(Shown("BankReadyIcon"));
        Click("CurrencyDec");
        Assert.False(Shown("BankReadyIcon") || Shown("UpgradeReadyIcon"));
    }
}
