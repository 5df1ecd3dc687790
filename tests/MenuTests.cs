// One test for each thing the player does in MenuScene, each started as the player starts it.
using System;
using System.IO;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Saves all of Player's current progress along with the name, so a test sets its values before
    /// calling this.
    /// </summary>
    static void Joined(string name = "Runner")
    {
        Player.UserName = name;
        SaveData.SaveProgress();
    }

    [Fact]
    public void Menu_start_loads_progress_into_the_HUD_and_plays_the_strips_intro()
    {
        // SetDefaults after the save means the HUD's best, chips and droplets must come from the
        // save. The 150 chips reach the 100 that the bank offer and the first Shield level cost,
        // so both ready icons show.
        Player.Coins = 150;
        Player.Droplets = 7;
        Player.HighScore = 321;
        Joined();
        Player.SetDefaults();
        Load(Scenes.Menu);
        Assert.Equal("Best: 321m", Text("Best"));
        Assert.Equal("150", Text("Chips"));
        Assert.Equal("7", Text("Droplets"));
        Assert.False(Shown("JoinLeaderboardPanel"));
        Assert.True(Shown("BankReadyIcon") && Shown("UpgradeReadyIcon"));
        // Halfway through the intro, TopStrip is between its start and its place. After three
        // seconds it rests at y 0 and MidStrip at full scale.
        Run(1.5f);
        Assert.InRange(GameObject.Find("TopStrip").transform.localPosition.y, 1f, 649f);
        Run(1.5f);
        Assert.Equal(0f, GameObject.Find("TopStrip").transform.localPosition.y, 3);
        Assert.Equal(Vector3.one, GameObject.Find("MidStrip").transform.localScale);
    }

    [Fact]
    public void Play_hides_itself_and_loads_the_run_a_second_later()
    {
        // The click hides Play at once. The menu is still loaded at 0.5 s, and level index 5 is
        // loaded by 1.1 s.
        Load(Scenes.Menu);
        Click("Play");
        Assert.False(Shown("Play"));
        Run(0.5f);
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Run(0.6f);
        Assert.Equal(5, Application.loadedLevel);
    }

    [Fact]
    public void Bank_offer_buys_droplets_for_chips_with_a_message()
    {
        // Offer1 trades 100 chips for 5 droplets: 250 becomes 150. The bank texts and the saved
        // prefs both carry the new values once the message is closed.
        Player.Coins = 250;
        Joined();
        Load(Scenes.Menu);
        Click("Bank");
        Assert.Equal("250", Text("BankChips"));
        Click("Offer1");
        Assert.Equal("You purchased 5 droplets with 100 chips!", Text("MessagePanelText"));
        Click("MessageClose");
        Assert.Equal("150", Text("BankChips"));
        Assert.Equal("5", Text("BankDroplets"));
        Assert.Equal((150, 5), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("Droplets")));
    }

    [Fact]
    public void A_watched_ad_in_the_bank_gives_50_chips_and_saves_them()
    {
        Online();
        Joined();
        Load(Scenes.Menu);
        Click("Bank");
        Click("WatchAd");
        Host.Step();
        Assert.Equal("Thanks for watching!\nReward:", Text("MessagePanelText"));
        Assert.Equal("50", Text("MessagePanelRewardChips"));
        Click("MessageClose");
        Assert.Equal("50", Text("BankChips"));
        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void An_upgrade_level_is_bought_for_its_cost()
    {
        // The first Shield level costs 100, so 300 becomes 200. The next level costs 250 and the
        // slider fills to 0.2 (1 of 5 levels). 250 is also the cheapest next level over all
        // upgrades, and the new level is saved as ShieldLevel.
        Player.Coins = 300;
        Joined();
        Load(Scenes.Menu);
        Click("Upgrades");
        Assert.Equal("100", Text("ShieldCost"));
        Click("UpgradeShield");
        Run(1.1f);
        Assert.Equal(1, Player.ShieldUpgrade.CurrentLevel);
        Assert.Equal("250", Text("ShieldCost"));
        Assert.Equal("200", Text("UpgradeChips"));
        Assert.Equal(0.2f, GameObject.Find("ShieldSlider").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(250, Player.MinimumUpgradeCost);
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldLevel"));
    }

    [Fact]
    public void Missions_lists_every_mission_done_or_with_its_reward()
    {
        // Only mission 1 is unlocked. Its row shows the check and hides the reward, while row 0
        // shows its droplet reward. Rows come in the order of Player.Missions.
        Player.Missions[1].IsUnlocked = true;
        Joined();
        Player.SetDefaults();
        Load(Scenes.Menu);
        Click("Missions");
        MissionUI[] rows = UnityEngine.Object.FindObjectsOfType<MissionUI>();
        Assert.Equal(Player.Missions.Select(m => m.Content), rows.Select(r => r.ContentText.text));
        Assert.True(rows[1].Check.activeSelf && !rows[1].RewardContent.activeSelf);
        Assert.True(!rows[0].Check.activeSelf && rows[0].RewardContent.activeSelf);
        Assert.Equal(Player.Missions[0].DropletReward.ToString(), rows[0].DropletReward.text);
    }

    [Fact]
    public void Sound_toggle_is_saved_and_obeyed_by_the_sound_manager()
    {
        // Sound off is saved as 0, and afterwards Info plays no one-shot on the effects source.
        // Music mutes the first AudioSource. The credits rise 20 units in one second.
        Joined();
        Load(Scenes.Menu);
        AudioSource effects = GameObject.Find("SoundManager").GetComponents<AudioSource>()[1];
        Click("Settings");
        Assert.Equal("SFX: ON", Text("SoundText"));
        Click("Sound");
        Assert.Equal("SFX: OFF", Text("SoundText"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn"));
        int played = effects.oneShots.Count;
        Click("Info");
        Assert.True(Shown("InfoPanel"));
        Assert.Equal(played, effects.oneShots.Count);
        Click("Music");
        Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>().mute);
        Vector3 credits = GameObject.Find("Credits").transform.localPosition;
        Run(1f);
        Assert.Equal(credits.y + 20f, GameObject.Find("Credits").transform.localPosition.y, 1);
    }

    [Fact]
    public void Reset_after_confirmation_erases_the_progress()
    {
        // Missions is opened and closed first, so its rows exist before the reset. Yes zeroes the
        // coins, locks the missions and sets GameCount to 1. The saved Coins key holds 0, not the
        // -1 default, so it is rewritten rather than deleted. The reopened rows show no check.
        Player.Coins = 900;
        Player.Missions[0].IsUnlocked = true;
        Joined();
        Load(Scenes.Menu);
        Click("Missions");
        Click("MissionsClose");
        Run(0.6f);
        Click("Settings");
        Click("Reset");
        Assert.Equal("All progress will be lost!", Text("ConfirmationText"));
        Click("Yes");
        Assert.Equal(0, Player.Coins);
        Assert.False(Player.Missions[0].IsUnlocked);
        Assert.Equal(1, Player.GameCount);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins", -1));
        Run(0.6f);
        Assert.False(Shown("ConfirmationPanel"));
        Click("Missions");
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MissionUI>(), r => r.Check.activeSelf);
    }

    [Fact]
    public void Time_bonus_counts_down_then_gives_its_droplets()
    {
        // A fresh bonus is just under four hours away and promises 5 droplets. Moved a second into
        // the past, it pays 5 droplets within five seconds and restarts about four hours out.
        Joined();
        Load(Scenes.Menu);
        Click("TimeBonus");
        Assert.Matches(@"^3:59:5\d$", Text("NextTimeBonus"));
        Assert.Equal("5", Text("NextRewardCount"));
        Player.NextTimeBonus = DateTime.Now.AddSeconds(-1);
        Run(5f);
        Assert.Equal(5, Player.Droplets);
        Assert.Equal("5", Text("TimeBonusDroplets"));
        Assert.InRange(Player.NextTimeBonus, DateTime.Now.AddHours(3.9), DateTime.Now.AddHours(4));
    }

    [Fact]
    public void Join_the_leaderboard_with_a_free_name()
    {
        // An empty name brings back the server's own error and closes the wait panel. "Runner"
        // then joins, is saved, and closes the join panel.
        Online();
        Load(Scenes.Menu);
        Assert.True(Shown("JoinLeaderboardPanel"));
        InputField name = GameObject.Find("NameField").GetComponent<InputField>();
        name.text = "";
        Click("Join");
        Run(0.6f);
        Assert.Equal(("The request parameters are invalid. userName can not be empty.", false), (Text("UserNameError"), Shown("WaitPanel")));
        name.text = "Runner";
        Click("Join");
        Run(0.6f);
        Assert.Equal("Runner", Player.UserName);
        Assert.Equal("Runner", PlayerPrefs.GetString("UserName"));
        Assert.False(Shown("JoinLeaderboardPanel"));
    }

    [Fact]
    public void Leaderboard_shows_the_players_row_and_the_top_players()
    {
        // Runner submits 200. The player is then switched to Ace with a Facebook id, who submits
        // 500, and switched back before the board opens. Runner is therefore ranked 2, below Ace,
        // with the board listed highest first. Only Ace's row, the one with a Facebook id, shows
        // HardDrive.
        Online();
        Joined("Runner");
        Load(Scenes.Menu);
        ProfileManager.GetInstance.SubmitScore(200);
        ProfileManager.GetInstance.SubmitScoreInStorage(200);
        Player.UserName = "Ace";
        Player.FbID = "fb-ace";
        ProfileManager.GetInstance.SubmitScore(500);
        ProfileManager.GetInstance.SubmitScoreInStorage(500);
        Run(0.2f);
        Player.UserName = "Runner";
        Player.FbID = string.Empty;
        Click("Leaderboard");
        Run(1f);
        Assert.Equal("2", Text("PlayerRank"));
        Assert.Equal("200m", Text("PlayerDistance"));
        LeaderboardUI[] rows = UnityEngine.Object.FindObjectsOfType<LeaderboardUI>();
        Assert.Equal(new[] { "Ace", "Runner" }, rows.Select(r => r.UserNameText.text));
        Assert.Equal(new[] { "500m", "200m" }, rows.Select(r => r.DistanceText.text));
        Assert.True(rows[0].HardDrive.activeSelf && !rows[1].HardDrive.activeSelf);
        Assert.False(Shown("Loading"));
        // Ace's picture is asked of Facebook, which the phone's network can't reach: the failed
        // download leaves the image as it was.
        for (int i = 0; i < 50 && rows[0].ProfileImage.sprite == null; i++)
        {
            // At most 50 waits of 20 ms, about one second of real time, so a picture that did
            // arrive would be seen before the assert.
            System.Threading.Thread.Sleep(20);
            Host.Step();
        }
        Assert.Null(rows[0].ProfileImage.sprite);
        Assert.Null(rows[1].ProfileImage.sprite);
    }

    [Fact]
    public void Bank_tutorial_at_100_chips_locks_the_other_buttons()
    {
        // At exactly 100 chips the bank tutorial appears after 4.5 s and disables Play, so
        // clicking Play leaves it shown. Opening the bank ends the tutorial, re-enables Play and
        // saves the flag as 1.
        Player.Coins = 100;
        Joined();
        Load(Scenes.Menu);
        Run(4.5f);
        Assert.True(Shown("MenuTutorialPanel"));
        Assert.False(GameObject.Find("Play").GetComponent<Button>().enabled);
        Click("Play");
        Assert.True(Shown("Play"));
        Click("Bank");
        Assert.True(Shown("BankPanel"));
        Run(0.1f);
        Assert.False(Shown("MenuTutorialPanel"));
        Assert.True(GameObject.Find("Play").GetComponent<Button>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayedBankTutorial"));
    }

    [Fact]
    public void Escape_asks_to_quit_and_Yes_quits()
    {
        // Escape puts the quit question up, and Yes asks the host to quit.
        Load(Scenes.Menu);
        Host.Key(KeyCode.Escape);
        Host.Step();
        Assert.Equal("Are you sure you want to quit?", Text("ConfirmationText"));
        Click("Yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void A_hand_entered_score_reaches_the_leaderboard()
    {
        // The typed 777 is submitted, and ShowPlayer reads it back into the leaderboard player.
        // From 0, CurrencyInc gives 200 chips and 2 droplets, and CurrencyDec returns both to 0.
        Online();
        Joined();
        Load(Scenes.Menu);
        GameObject.Find("ScoreToSubmit").GetComponent<InputField>().text = "777";
        Click("SubmitScore");
        Run(0.2f);
        ProfileManager.GetInstance.ShowPlayer();
        Run(0.1f);
        Assert.Equal(777, Player.LeaderBoardPlayer.Distance);
        Click("CurrencyInc");
        Assert.Equal((200, 2), (Player.Coins, Player.Droplets));
        Click("CurrencyDec");
        Assert.Equal((0, 0), (Player.Coins, Player.Droplets));
    }

    [Fact]
    public void The_device_registers_for_push_and_a_push_to_it_arrives()
    {
        // Within 5.2 s the device registers for push and its token shows in the debug text. A push
        // sent to this device's id shows there within another 5.2 s.
        Online();
        Load(Scenes.Menu);
        Run(5.2f);
        Text debug = GameObject.Find("PushRegistration").GetComponent<PushRegistration>().DebugText;
        Assert.Contains("token-stand-in-device", debug.text);
        Find<PushRegistration>().sendPushToUser(SystemInfo.deviceUniqueIdentifier, "Come back and run!");
        Run(5.2f);
        Assert.Contains("Come back and run!", debug.text);
    }
}
