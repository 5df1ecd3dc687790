// The rules, branches and error paths the run's jobs rest on: reviving, ads and offers after a run,
// missions, the ghost, the generators' choices by level, the player's forms and their power-ups.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class RunRuleTests : RunTest
{
    /// <summary>
    /// Returns the active pooled platform with the greatest x, the one furthest ahead of the
    /// runner. Last throws when no platform is active, so it is only called after StartRun. Tests
    /// pass it to a generator to fill, or add it to an object's ConnectingObjects.
    /// </summary>
    static BaseProceduralObject PlatformAhead() =>
        Game.GameObjsManager.Platforms.Where(p => p.activeSelf).OrderBy(p => p.transform.position.x).Last().GetComponent<BaseProceduralObject>();

    [Fact]
    public void Reviving_needs_enough_droplets_and_the_timer_closes_the_panel()
    {
        StartRun();
        Crash();
        // Nothing in this test grants droplets, so the revive click must be refused and the
        // message panel shown instead.
        Click("Revive");
        Assert.Equal("Not enough droplets!", Text("MessagePanelText"));
        Click("MessageClose");
        // The revive countdown keeps running after the message closes. 3.5 s in, its image must be
        // 70% to 80% full with the panel still up, and 2 s later the panel must have given way to
        // the retry panel.
        Run(3.5f);
        Assert.True(Shown("RevivePanel"));
        Assert.InRange(GameObject.Find("ReviveTimer").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.7f, 0.8f);
        Run(2f);
        Assert.False(Shown("RevivePanel"));
        Assert.True(Shown("RetryPanel"));
    }

    [Fact]
    public void Revive_by_ad_and_by_invite_take_turns_and_cost_no_droplets()
    {
        Online();
        // Ads need both the network and this flag. With both set, the first crash offers the ad
        // button and hides the invite button.
        Player.CanShowADOnRevive = true;
        StartRun();
        Crash();
        Assert.True(Shown("WatchAdRevive") && !Shown("Invite"));
        Click("WatchAdRevive");
        Assert.Equal("Thanks for watching! Revive successful!", Text("MessagePanelText"));
        Click("MessageClose");
        // Once the panel has closed, the run must be back at its desired speed.
        Run(0.6f);
        Assert.False(Shown("RevivePanel"));
        Assert.Equal(Game.DesiredLevelSpeed, Game.LevelSpeed);
        Crash();
        // The second crash swaps the offers: invite replaces the ad and the cost shown rises to 2.
        // Accepting the invite still leaves Player.Droplets at 0 and time at normal scale.
        Assert.True(Shown("Invite") && !Shown("WatchAdRevive"));
        Assert.Equal("2", Text("ReviveCost"));
        Click("Invite");
        // One 0.1 s step lets the invite's sign-in finish and post its message before it is
        // closed.
        Run(0.1f);
        Click("MessageClose");
        Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("RevivePanel"));
        Assert.Equal(0, Player.Droplets);
    }

    [Fact]
    public void An_ad_plays_on_the_retry_panel_every_few_runs()
    {
        Online();
        // With one session counted and an ad gap of 2, this single run's retry panel must play the
        // ad. Afterwards the session count is reset to 0 and the next gap must lie between 3 and
        // 5.
        Player.SessionCountForAD = 1;
        Player.ShowAdCount = 2;
        StartRun();
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Assert.Contains("Ad shown in zone rewardedVideoZone", log);
        Assert.Equal(0, Player.SessionCountForAD);
        Assert.InRange(Player.ShowAdCount, 3, 5);
    }

    [Fact]
    public void The_upgrade_offer_comes_every_third_run_once_its_tutorial_was_played()
    {
        // The tutorial flag and 500 coins are set so the offer appears at the end of the first
        // run.
        Player.PlayedUpgradeTutorial = true;
        Player.Coins = 500;
        StartRun();
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Assert.True(Shown("UpgradePanel"));
        // Closing the offer must fall through to the retry panel.
        Click("UpgradeClose");
        Run(1.1f);
        Assert.True(Shown("RetryPanel"));
        Click("Retry");
        Run(2f);
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Assert.False(Shown("UpgradePanel"));
        // After the two runs the counter stands at 2, and the second run's end showed no upgrade
        // panel.
        Assert.Equal(2, Player.UpgradeShowCount);
    }

    [Fact]
    public void A_forklift_crash_meets_its_mission_and_the_missions_panel_rewards_it()
    {
        StartRun();
        // The forklift is placed 5 ahead, initialised as a generator would and linked to the
        // platform ahead. Touch("Vehicle") then reports the contact.
        GameObject forkLift = Place("ForkLift", 5f);
        forkLift.GetComponent<BaseProceduralObject>().Initialize();
        forkLift.GetComponent<BaseProceduralObject>().ConnectingObjects.Add(PlatformAhead());
        Touch("Vehicle");
        Run(1.1f);
        // Closing the revive panel opens the missions panel. Single throws unless exactly one
        // MissionUI exists, so only this mission may be listed.
        Assert.Equal(1, Game.ForkLiftsCollidedWith);
        Click("ReviveClose");
        Run(1.1f);
        Assert.True(Shown("MissionsPanel"));
        Assert.Equal("Crash into a forklift", UnityEngine.Object.FindObjectsOfType<MissionUI>().Single().ContentText.text);
        // 3.1 s on the panel pays the reward: one droplet, held by Player and also saved under
        // PlayerPrefs "Droplets".
        Run(3.1f);
        Assert.Equal(1, Player.Droplets);
        Assert.Equal(1, PlayerPrefs.GetInt("Droplets"));
        Click("MissionsClose");
        Run(1.1f);
        Assert.True(Shown("RetryPanel"));
        Click("Retry");
        Run(0.6f);
        // Starting the next run empties the recently unlocked list.
        Assert.Empty(Player.RecentlyUnlockedMissions);
    }

    [Fact]
    public void The_ghosts_name_is_cut_at_12_characters()
    {
        Online();
        // The 16-character name must keep its first 12 characters followed by three dots. The
        // bracket holds 1 because one stored score lies ahead.
        StoreScores(("Abcdefghijklmnop", 150));
        StartRun();
        Assert.Equal("Beat Abcdefghijkl...(1)", Text("NextPlayer"));
    }

    [Fact]
    public void Offline_the_ghost_sign_is_offline_and_the_own_best_is_to_beat()
    {
        Online();
        StoreScores(("Ace", 150));
        // The score is stored while online and then the network stops, so the run starts offline.
        // The offline sign shows, no ghost appears and the target falls back to Player.HighScore,
        // 42.
        Network.Stop();
        Player.HighScore = 42;
        StartRun();
        Assert.True(Shown("Offline") && !Shown("Online"));
        Assert.Equal("Beat 42", Text("NextPlayer"));
        Assert.False(Shown("Ghost"));
    }

    [Fact]
    public void Elevators_from_base_alternate_up_and_down_and_return_to_base()
    {
        StartRun();
        GameObject pooled = Game.GameObjsManager.Elevators[0];
        pooled.SetActive(true);
        Elevator elevator = pooled.GetComponent<Elevator>();
        // The first call moves LevelBaseHeight from its starting value to either 100 or -100.
        elevator.Initialize();
        float first = Game.LevelBaseHeight;
        Assert.Contains(first, new[] { 100f, -100f });
        Game.LevelBaseHeight = 0f;
        // From base 0 again, the next elevator must go the other way, setting both the level and
        // its EndPoint's y to -first. One more call from that level returns it to 0. Example: 100,
        // then -100, then 0.
        elevator.Initialize();
        Assert.Equal(-first, Game.LevelBaseHeight);
        Assert.Equal(-first, elevator.EndPoint.position.y);
        elevator.Initialize();
        Assert.Equal(0f, Game.LevelBaseHeight);
    }

    [Fact]
    public void Obstacles_are_chosen_by_level()
    {
        StartRun();
        BaseProceduralObject platform = PlatformAhead();
        var placed = new List<List<string>>();
        // Three dispatches at level 0 and four at level 100. Every obstacle is deactivated before
        // each dispatch, so each list holds only what that dispatch placed.
        foreach (float level in new[] { 0f, 0f, 0f, 100f, 100f, 100f, 100f })
        {
            Game.LevelBaseHeight = level;
            Game.GameObjsManager.Obstacles.ForEach(o => o.SetActive(false));
            EventManager.GetInstance().DispatchOnGenerateObstacles(platform.transform.position, platform);
            placed.Add(Game.GameObjsManager.Obstacles.Where(o => o.activeSelf).Select(o => o.name).ToList());
        }
        // At level 0 the three dispatches must place 1, 0 and 1 obstacles in that order, drawn
        // from forklift, box and missile. At 100 each places one or two from rock, meteor and
        // missile, and two only when both are rocks.
        Assert.Equal(new[] { 1, 0, 1 }, placed.Take(3).Select(p => p.Count));
        Assert.Subset(new HashSet<string> { "ForkLift", "Box", "Missile" }, placed.Take(3).SelectMany(p => p).ToHashSet());
        foreach (List<string> space in placed.Skip(3))
        {
            Assert.InRange(space.Count, 1, 2);
            Assert.Subset(new HashSet<string> { "Rock", "Meteor", "Missile" }, space.ToHashSet());
            if (space.Count == 2) Assert.All(space, o => Assert.Equal("Rock", o));
        }
    }

    [Fact]
    public void Power_ups_are_chosen_by_level_without_repeats()
    {
        StartRun();
        BaseProceduralObject platform = PlatformAhead();
        // Sets the level, hides every power-up, requests a power-up and then drops on the platform
        // ahead, and returns the single active power-up's name. Single throws unless exactly one
        // is active.
        string Generate(float level)
        {
            Game.LevelBaseHeight = level;
            Game.GameObjsManager.PowerUps.ForEach(p => p.SetActive(false));
            EventManager.GetInstance().DispatchOnGeneratePowerUp();
            EventManager.GetInstance().DispatchOnGenerateDrops(platform.transform.position, platform);
            return Game.GameObjsManager.PowerUps.Single(p => p.activeSelf).name;
        }
        // Three draws at level 0 give invisibility, magnet and shield once each. They are sorted
        // before comparing, so draw order does not matter.
        Assert.Equal(new[] { "Invisibility", "Magnet", "Shield" }, new[] { Generate(0f), Generate(0f), Generate(0f) }.OrderBy(n => n));
        // At 100 only rocket or jetpack may appear, and two draws in a row must differ.
        string space = Generate(100f);
        Assert.Contains(space, new[] { "Rocket", "JetPack" });
        Assert.NotEqual(space, Generate(100f));
        // At -100, roller blades must turn up within eight draws.
        Assert.Contains("RollerBlades", Enumerable.Range(0, 8).Select(_ => Generate(-100f)));
        // The drops from all these draws leave between 1 and 16 coins active.
        Assert.InRange(Game.GameObjsManager.Coins.Count(c => c.activeSelf), 1, 16);
    }

    [Fact]
    public void Platforms_stay_within_3_of_their_levels_height()
    {
        StartRun();
        // Every frame until 400 m are covered, each active platform must lie within 3 of y 100 if
        // named SpacePlatform, and of y 0 otherwise. Until gives up after 60 s.
        Until(() =>
        {
            foreach (GameObject p in Game.GameObjsManager.Platforms.Where(p => p.activeSelf))
                Assert.InRange(p.transform.position.y, (p.name == "SpacePlatform" ? 100f : 0f) - 3f, (p.name == "SpacePlatform" ? 100f : 0f) + 3f);
            return Game.DistanceTravelled > 400f;
        });
    }

    [Fact]
    public void Dropping_below_the_screen_ends_the_run()
    {
        StartRun();
        // Moving the runner 20 down and stepping once must play Death on the sound manager's
        // second AudioSource. 1.1 s later the revive panel must be up.
        Runner.position -= new Vector3(0f, 20f, 0f);
        Host.Step();
        Assert.Equal("Death", GameObject.Find("SoundManager").GetComponents<AudioSource>()[1].oneShots.Last().name);
        Run(1.1f);
        Assert.True(Shown("RevivePanel"));
    }

    [Fact]
    public void Invisibility_passes_obstacles_until_it_ends()
    {
        StartRun();
        Place("Invisibility");
        // Taking the power-up puts the runner on the Invisibility layer and gives animator layer 1
        // full weight.
        Touch("Invisibility");
        Assert.Equal(LayerMask.NameToLayer("Invisibility"), Runner.gameObject.layer);
        Assert.Equal(1f, Looks.GetLayerWeight(1));
        GameObject box = Place("Box");
        // A box touched in this state must not end the run.
        Touch("Box");
        Run(1.1f);
        Assert.False(Shown("RevivePanel"));
        // Five more seconds and both revert: the runner is back on the Player layer and the
        // animator layer weight is 0.
        Run(5f);
        Assert.Equal(LayerMask.NameToLayer("Player"), Runner.gameObject.layer);
        Assert.Equal(0f, Looks.GetLayerWeight(1));
    }

    [Fact]
    public void The_magnet_pulls_chips_and_power_ups_last_longer_with_upgrades()
    {
        Player.MagnetUpgrade.CurrentLevel = 2;
        StartRun();
        // With the magnet upgrade at level 2, the run must report a 12 s magnet and a 6 s shield.
        Assert.Equal((12f, 6f), (Game.MagnetDuration, Game.ShieldDuration));
        Place("Magnet");
        Touch("Magnet");
        // A coin 10 ahead and 3 above starts at distance gap. After 0.2 s it must be more than 1
        // unit closer.
        GameObject chip = Place("Coin", 10f, Runner.position.y + 3f);
        float gap = Vector2.Distance(chip.transform.position, Runner.position);
        Run(0.2f);
        Assert.True(Vector2.Distance(chip.transform.position, Runner.position) < gap - 1f);
        // Still active at 11.2 s and gone by 12.2 s, which brackets the 12 s duration.
        Run(11f);
        Assert.True(Game.MainAgent.AgentMagnet.activeSelf);
        Run(1f);
        Assert.False(Game.MainAgent.AgentMagnet.activeSelf);
    }

    [Fact]
    public void Every_form_collects_chips_and_droplets()
    {
        // Both counters are set to 1 so these runs are not a first use; the tutorial test below
        // shows a first use pausing time. Each pair gives the pooled name and the tag Touch
        // reports, and the jetpack's tag is spelt Jetpack.
        Player.JetPacksUsed = 1;
        Player.RocketsUsed = 1;
        foreach (var (powerUp, tag) in new[] { ("RollerBlades", "RollerBlades"), ("JetPack", "Jetpack"), ("Rocket", "Rocket") })
        {
            // Each form gets a fresh run, so exactly one coin and one droplet must be counted
            // every time.
            StartRun();
            Place(powerUp);
            Touch(tag);
            // The runner's name without "Agent" must equal the power-up, which shows the form
            // switched.
            Assert.Equal(powerUp, Runner.name.Replace("Agent", ""));
            GameObject chip = Place("Coin", 1f, Runner.position.y);
            Touch("Coin");
            Place("Droplet", 1f, Runner.position.y);
            Touch("Droplet");
            Assert.Equal((1, 1), (Game.CoinsCollected, Game.DropletsCollected));
            Assert.False(chip.activeSelf);
        }
    }

    [Fact]
    public void The_rocket_steers_toward_the_touch_and_stays_under_the_top()
    {
        Player.RocketsUsed = 1;
        StartRun();
        Place("Rocket");
        Touch("Rocket");
        float y = Runner.position.y;
        // A tap at screen y 1080 held for 1 s must lift the rocket until its y matches the world y
        // 85% up the viewport, to two decimals. A tap at y 0 must then bring it more than 1 below
        // that cap within 0.1 s.
        Host.Tap(false, new Vector2(960f, 1080f));
        Run(1f);
        Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.85f)).y, Runner.position.y, 2);
        Host.Tap(false, new Vector2(960f, 0f));
        Run(0.1f);
        Assert.True(Runner.position.y < Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.85f)).y - 1f);
    }

    [Fact]
    public void The_first_jetpack_and_the_first_rocket_teach_their_taps()
    {
        // From default counters, 0.3 s after the jetpack is taken the lesson pauses time with its
        // message, and one tap plus one step resumes it.
        StartRun();
        Place("JetPack");
        Touch("Jetpack");
        Run(0.3f);
        Assert.Equal(("Tap for flight!", 0f), (Text("TutorialMessage"), Time.timeScale));
        Tap();
        Host.Step();
        Assert.Equal(1f, Time.timeScale);
        StartRun();
        Place("Rocket");
        Touch("Rocket");
        // The rocket's lesson comes three times, each after 0.6 s, each pausing time with the same
        // message until tapped. After the third tap the panel is gone and time runs.
        for (int i = 0; i < 3; i++)
        {
            Run(0.6f);
            Assert.Equal(("Tap to navigate jetpack!", 0f), (Text("TutorialMessage"), Time.timeScale));
            Tap();
            Host.Step();
        }
        Assert.False(Shown("TutorialPanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Taps_before_the_first_runs_tutorial_hands_over_control_are_ignored()
    {
        // Loading the scene directly starts a first run. A tap 2 s in must neither move the body
        // up nor start the jump animation.
        Load(Scenes.Game);
        Run(2f);
        Tap();
        Assert.Equal(0f, Runner.GetComponent<Rigidbody2D>().velocity.y);
        Assert.False(Looks.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
    }

    [Fact]
    public void A_missile_shows_its_alert_then_its_hit_is_counted_and_silenced()
    {
        StartRun();
        // The missile is placed 20 ahead at the runner's height, then initialised and linked like
        // the forklift above.
        GameObject missile = Place("Missile", 20f, Runner.position.y);
        missile.GetComponent<BaseProceduralObject>().Initialize();
        missile.GetComponent<BaseProceduralObject>().ConnectingObjects.Add(PlatformAhead());
        Touch("Missile");
        Assert.True(Shown("AlertSign"));
        Run(0.6f);
        Assert.True(missile.GetComponent<AudioSource>().isPlaying);
        // The hit, reported through the Blaster tag, must count one missile, remove the missile's
        // AudioSource component and show the explosion.
        Touch("Blaster");
        Assert.Equal(1, Game.MissilesCollidedWith);
        Assert.Null(missile.GetComponent<AudioSource>());
        Assert.True(Shown("Explosion"));
    }

    [Fact]
    public void Escape_during_a_run_pauses_and_No_goes_back_to_the_pause()
    {
        StartRun();
        // Escape must open the pause panel together with the quit confirmation text.
        Host.Key(KeyCode.Escape);
        Host.Step();
        Assert.True(Shown("PausePanel"));
        Assert.Equal("Are you sure you want to quit?", Text("ConfirmationText"));
        // No closes only the confirmation; the pause panel stays.
        Click("No");
        Run(0.6f);
        Assert.False(Shown("ConfirmationPanel"));
        Assert.True(Shown("PausePanel"));
        Click("Resume");
        Run(0.6f);
        // After resuming, a second Escape followed by Yes must ask the host to quit.
        Host.Key(KeyCode.Escape);
        Host.Step();
        Click("Yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Sharing_offline_asks_to_check_the_connection()
    {
        // Online is never called here, so sharing from the retry panel must show the connection
        // message and create no Android object.
        StartRun();
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Click("Share");
        Assert.Equal("Check internet connection \n and try again", Text("MessagePanelText"));
        Assert.Empty(AndroidJavaObject.Created);
    }
}
