// One test for each thing the player does in GameScene, each started as the player starts it: the
// scene load, a tap, a click, a key, or a contact that physics would report.
using System;
using System.IO;
using System.Linq;
using Example;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : RunTest
{
    [Fact]
    public void The_run_moves_at_level_speed_and_the_world_is_made_ahead()
    {
        // After 10 s the distance must lie between 150 and 160, and the Distance label must show
        // it rounded to whole metres with " m".
        StartRun();
        Assert.Equal(Game.DesiredLevelSpeed, Game.LevelSpeed);
        Run(10f);
        Assert.InRange(Game.DistanceTravelled, 150f, 160f);
        Assert.Equal(Game.DistanceTravelled.ToString("F0") + " m", Text("Distance"));
        Assert.StartsWith("TIME: 1", Text("Time"));
        // The camera x follows the agent's CameraTarget to three decimals.
        Assert.Equal(Game.MainAgent.CameraTarget.position.x, Camera.main.transform.position.x, 3);
        float x = Runner.position.x;
        GameObjectsManager pools = Game.GameObjsManager;
        // The pools must hold a platform more than 100 ahead and a background ahead. No platform,
        // background or parallax may stay active more than 40 behind.
        Assert.Contains(pools.Platforms, p => p.activeSelf && p.transform.position.x > x + 100f);
        Assert.DoesNotContain(pools.Platforms.Concat(pools.Backgrounds).Concat(pools.Parallaxes), p => p.activeSelf && p.transform.position.x < x - 40f);
        Assert.Contains(pools.Backgrounds, p => p.activeSelf && p.transform.position.x > x);
    }

    [Fact]
    public void Taps_jump_then_double_jump_and_landing_runs_again()
    {
        StartRun();
        Rigidbody2D body = Runner.GetComponent<Rigidbody2D>();
        // A tap on the UI must not jump.
        Tap(onUI: true);
        Assert.Equal(0f, body.velocity.y);
        // A tap on the ground starts Jump with an upward velocity of exactly 560.
        Tap();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
        Assert.Equal(560f, body.velocity.y);
        // A second tap in the air reaches DoubleJump after one step.
        Tap();
        Host.Step();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("DoubleJump"));
        // With the velocity set to 100, a third tap must leave it at 100: no third jump.
        body.velocity = new Vector2(0f, 100f);
        Tap();
        Assert.Equal(100f, body.velocity.y);
        // Player.Land must report a landing. One step later the state is Run, and a tap jumps
        // again.
        Assert.True(Example.Player.Land());
        Host.Step();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("Run"));
        Tap();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
    }

    [Fact]
    public void Obstacles_chips_and_power_ups_are_placed_on_the_platforms()
    {
        StartRun();
        GameObjectsManager pools = Game.GameObjsManager;
        var obstacles = new System.Collections.Generic.HashSet<string>();
        // For up to 40 s, the active obstacle names are gathered every frame until any power-up
        // becomes active.
        Until(() =>
        {
            obstacles.UnionWith(pools.Obstacles.Where(o => o.activeSelf).Select(o => o.name));
            return pools.PowerUps.Any(p => p.activeSelf);
        }, 40f);
        Assert.NotEmpty(obstacles);
        // Every name gathered must be forklift, box or missile.
        Assert.Subset(new System.Collections.Generic.HashSet<string> { "ForkLift", "Box", "Missile" }, obstacles);
        Assert.Contains(pools.Coins, c => c.activeSelf);
        // A power-up's y decides which names are allowed. Above 50 only rocket or jetpack; below
        // -50 roller blades or the three ground ones; anything else magnet, shield or
        // invisibility.
        foreach (GameObject p in pools.PowerUps.Where(p => p.activeSelf))
        {
            float level = p.transform.position.y;
            Assert.Contains(p.name, level > 50f ? new[] { "Rocket", "JetPack" } : level < -50f ? new[] { "RollerBlades", "Magnet", "Shield", "Invisibility" } : new[] { "Magnet", "Shield", "Invisibility" });
        }
        // Each active coin and power-up must lie within 1 of its first connecting platform's span,
        // from the platform's position to its EndPoint.
        foreach (GameObject drop in pools.Coins.Concat(pools.PowerUps).Where(d => d.activeSelf))
        {
            var platform = drop.GetComponent<BaseProceduralObject>().ConnectingObjects[0];
            Assert.InRange(drop.transform.position.x, platform.transform.position.x - 1f, platform.EndPoint.position.x + 1f);
        }
        // An unused SpacePlatform is initialised, linked to an elevator and given level 100. Its
        // GenerateDrops must leave the count of active coins and power-ups unchanged.
        Platform lone = pools.Platforms.Select(p => p.GetComponent<Platform>()).First(p => p.ObjectType == "SpacePlatform" && !p.gameObject.activeSelf);
        lone.Initialize();
        lone.ConnectingObjects.Add(pools.Elevators[0].GetComponent<BaseProceduralObject>());
        Game.LevelBaseHeight = 100f;
        int drops = pools.Coins.Concat(pools.PowerUps).Count(d => d.activeSelf);
        lone.GenerateDrops();
        Assert.Equal(drops, pools.Coins.Concat(pools.PowerUps).Count(d => d.activeSelf));
    }

    [Fact]
    public void A_chip_is_counted_with_its_sound_and_hidden()
    {
        StartRun();
        // Effects play on the sound manager's second AudioSource. One coin touched must count 1,
        // hide the coin, play Pickup and show 1 in Chips.
        AudioSource effects = GameObject.Find("SoundManager").GetComponents<AudioSource>()[1];
        GameObject chip = Place("Coin");
        Touch("Coin");
        Assert.Equal(1, Game.CoinsCollected);
        Assert.False(chip.activeSelf);
        Assert.Equal("Pickup", effects.oneShots.Last().name);
        Assert.Equal("1", Text("Chips"));
    }

    [Fact]
    public void A_shield_breaks_what_it_meets_and_flickers_before_it_ends()
    {
        StartRun();
        // Taking the shield sets the SHIELD state and a level speed of 23.
        Place("Shield");
        Touch("Shield");
        Assert.Equal(MainAgent.MainAgentStates.SHIELD, Game.MainAgent.MainAgentState);
        Assert.Equal(23f, Game.LevelSpeed);
        // A box touched under the shield is deactivated at once, and the run goes on.
        GameObject box = Place("Box");
        Touch("Box");
        Assert.False(box.activeSelf);
        Run(1.1f);
        Assert.False(Shown("RevivePanel"));
        // Counting from the pickup, the sprite is on at 4.8 s and off at 5.1 s as it flickers. By
        // 6.1 s the shield object is inactive and the speed is back to desired.
        SpriteRenderer look = Game.MainAgent.AgentShield.GetComponent<SpriteRenderer>();
        Run(3.7f);
        Assert.True(look.enabled);
        Run(0.3f);
        Assert.False(look.enabled);
        Run(1f);
        Assert.False(Game.MainAgent.AgentShield.activeSelf);
        Assert.Equal(Game.DesiredLevelSpeed, Game.LevelSpeed);
    }

    [Fact]
    public void The_jetpack_flies_on_taps_and_lands_back_on_foot_at_the_marker()
    {
        // The counter skips the jetpack lesson. The ride must end above 0, which the message ties
        // to the seeded run's first elevator going to space.
        Player.JetPacksUsed = 1;
        StartRun();
        RideElevator();
        Assert.True(Game.LevelBaseHeight > 0, "the seeded run's first elevator goes to space");
        Place("JetPack");
        Touch("Jetpack");
        Assert.Equal(MainAgent.MainAgentStates.JETPACK, Game.MainAgent.MainAgentState);
        Rigidbody2D body = Runner.GetComponent<Rigidbody2D>();
        // A tap gives the same upward 560 as a jump on foot.
        Tap();
        Assert.Equal(560f, body.velocity.y);
        // Pushed 50 up, one step must clamp the runner to the world y 85% up the viewport.
        Runner.position += new Vector3(0f, 50f, 0f);
        Host.Step();
        Assert.Equal(Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.85f)).y, Runner.position.y, 2);
        // Flying until 5 s before the jetpack's duration ends must move WorldStart forward.
        float start = GameObject.Find("WorldStart").transform.position.x;
        Run(Game.JetPackDuration - 5f);
        Assert.True(GameObject.Find("WorldStart").transform.position.x > start);
        // Within 5 s a Landing marker must appear ahead. Touching it must return the runner to
        // NORMAL within 15 s, on foot, with the jetpack hidden and desired speed restored.
        Until(() => GameObject.FindGameObjectsWithTag("Landing").Any(l => l.transform.position.x > Runner.position.x), 5f);
        Touch("Landing");
        Until(() => Game.MainAgent.MainAgentState == MainAgent.MainAgentStates.NORMAL, 15f);
        Assert.True(Game.MainAgent.Agent.activeSelf);
        Assert.False(Game.MainAgent.AgentJetPack.activeSelf);
        Assert.Equal(Game.DesiredLevelSpeed, Game.LevelSpeed);
    }

    [Fact]
    public void The_elevator_rides_the_runner_to_another_level_and_back_on_foot()
    {
        StartRun();
        string region = null;
        // The handler is subscribed before the ride so the region the event reports is captured.
        EventManager.GetInstance().OnGhostRegion += r => region = r;
        RideElevator();
        float destination = Game.LevelBaseHeight;
        // The runner ends about 1 above the new level, reparented to the agent and at desired
        // speed.
        Assert.Equal(destination + 1f, Runner.position.y, 1);
        Assert.Equal(Game.MainAgent.transform, Runner.parent);
        Assert.Equal(Game.DesiredLevelSpeed, Game.LevelSpeed);
        // The region is Space above 0 and Underwater otherwise, and the music clip takes that
        // region's name.
        Assert.Equal(destination > 0 ? "Space" : "Underwater", region);
        Assert.Equal(region, GameObject.Find("SoundManager").GetComponent<AudioSource>().clip.name);
        Assert.True(Game.CameraHeight > destination);
    }

    [Fact]
    public void A_crash_ends_the_run_with_the_death_cam_and_the_revive_panel()
    {
        // The stored best of 40 is what the death cam must show. One step after the crash the
        // animator is in Death and the pause button is hidden.
        Player.HighScore = 40;
        StartRun();
        Place("Box");
        Touch("Box");
        Host.Step();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("Death"));
        Assert.False(Shown("Pause"));
        Run(1.1f);
        // 1.1 s later the revive panel, a screenshot and "Best: 40m" must all be present.
        Assert.True(Shown("RevivePanel"));
        Assert.NotNull(Game.ScreenShotImage);
        Assert.Equal("Best: 40m", Text("DeathCamBest"));
    }

    [Fact]
    public void Reviving_with_droplets_costs_more_each_time()
    {
        // Five droplets: the first revive costs 1 and leaves 4, the second costs 2 and leaves 2.
        // The second earned in between shows the run moving again.
        Player.Droplets = 5;
        StartRun();
        Crash();
        Assert.Equal("1", Text("ReviveCost"));
        Click("Revive");
        Run(0.6f);
        Assert.Equal(4, Player.Droplets);
        Assert.False(Shown("RevivePanel"));
        Assert.True(Shown("Pause"));
        float distance = Game.DistanceTravelled;
        Run(1f);
        Assert.True(Game.DistanceTravelled > distance);
        Crash();
        Assert.Equal("2", Text("ReviveCost"));
        Click("Revive");
        Run(0.6f);
        Assert.Equal(2, Player.Droplets);
    }

    [Fact]
    public void After_the_run_the_takings_and_best_are_saved_and_sent()
    {
        // Online, with a leaderboard entry at distance 0 and 10 coins. Taking one coin must save
        // 11, save the crash distance truncated to int as HighScore, and update the entry.
        Online();
        Player.UserName = "Runner";
        Player.LeaderBoardPlayer = new LeaderBoardPlayer { Name = "Runner", Distance = 0 };
        Player.Coins = 10;
        StartRun();
        Place("Coin");
        Touch("Coin");
        Run(2f);
        Crash();
        int best = (int)Game.DistanceTravelled;
        Click("ReviveClose");
        Run(1.1f);
        Assert.Equal(11, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(best, PlayerPrefs.GetInt("HighScore"));
        Assert.True(Shown("RetryPanel"));
        Assert.Equal("Run: " + best + " m", Text("RetryDistance"));
        Assert.Equal(best, Player.LeaderBoardPlayer.Distance);
        // The log is cleared so that only the second run's lines are checked.
        log.Clear();
        Click("Retry");
        Run(0.6f);
        // The second run crashes after 0.6 s, against the first run's 2 s. No line starting with
        // "Score" may be logged, and after ShowPlayer the entry still holds the first best.
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Assert.DoesNotContain(log, l => l.StartsWith("Score"));
        ProfileManager.GetInstance.ShowPlayer();
        Run(0.1f);
        Assert.Equal(best, Player.LeaderBoardPlayer.Distance);
    }

    [Fact]
    public void Retry_loads_a_new_run_and_the_menu_button_the_menu()
    {
        StartRun();
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        // Retry must reload the game scene with the distance back at 0. RetryMenu must load the
        // menu.
        Click("Retry");
        Run(0.6f);
        Assert.Equal(Scenes.Game, Application.loadedLevelName);
        Assert.Equal(0f, Game.DistanceTravelled);
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Click("RetryMenu");
        Run(0.6f);
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
    }

    [Fact]
    public void Pause_stops_time_and_resume_restarts_it()
    {
        StartRun();
        // Pausing sets timeScale to 0 and hides the pause button, and a 1 s wait adds no distance.
        Click("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Shown("Pause"));
        float distance = Game.DistanceTravelled;
        Run(1f);
        Assert.Equal(distance, Game.DistanceTravelled);
        // Resume restores the time scale and the button.
        Click("Resume");
        Run(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("Pause"));
        // A pause from the host, such as the app losing focus, must open the pause panel. Its main
        // menu button must load the menu.
        Host.Pause();
        Host.Step();
        Assert.True(Shown("PausePanel"));
        Click("PauseMainMenu");
        Run(0.6f);
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
    }

    [Fact]
    public void The_ghost_of_the_next_higher_score_runs_past_and_the_next_one_follows()
    {
        Online();
        // With stored scores of 150 and 900, the target starts at the lower one, with 2 in
        // brackets.
        StoreScores(("Ace", 150), ("Zed", 900));
        StartRun();
        Assert.Equal("Beat Ace(2)", Text("NextPlayer"));
        Assert.True(Shown("Online") && !Shown("Offline"));
        // Within 1 s the ghost shows, named Ace.
        Until(() => Shown("Ghost"), 1f);
        Assert.Equal("Ace", Text("GhostName"));
        // Within 10 s the target must become Zed with 1 in brackets, and Ace's ghost must be
        // hidden.
        Until(() => Text("NextPlayer") == "Beat Zed(1)", 10f);
        Assert.False(Shown("Ghost"));
    }

    [Fact]
    public void The_first_run_teaches_tap_and_double_tap()
    {
        Load(Scenes.Game);
        // 4 s into a first run, time must be paused with the jump lesson and its arrow shown.
        Run(4f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Tap to jump and avoid obstacles!", Text("TutorialMessage"));
        Assert.True(Shown("JumpArrow"));
        // The tap resumes time and jumps. 0.6 s later comes the double-jump lesson, whose tap
        // gives DoubleJump and closes the panel.
        Tap();
        Host.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
        Run(0.6f);
        Assert.Equal("Double tap for double jump!", Text("TutorialMessage"));
        Tap();
        Host.Step();
        Assert.True(Looks.GetCurrentAnimatorStateInfo(0).IsName("DoubleJump"));
        Assert.False(Shown("TutorialPanel"));
        // The session is counted once the tutorial is over.
        Assert.Equal(1, Player.SessionCount);
    }

    [Fact]
    public void A_mission_met_during_the_run_is_unlocked_saved_and_announced()
    {
        StartRun();
        Place("Magnet");
        Touch("Magnet");
        Host.Step();
        // One step after the magnet is taken, the MAGNETS mission must be unlocked and listed as
        // recent. It is saved as 1 under "Mission" plus its index, and announced with its content.
        Mission magnet = Player.Missions.First(m => m.MissionType == Mission.MissionTypes.MAGNETS);
        Assert.True(magnet.IsUnlocked);
        Assert.Contains(magnet, Player.RecentlyUnlockedMissions);
        Assert.Equal(1, PlayerPrefs.GetInt("Mission" + Player.Missions.IndexOf(magnet)));
        Assert.Equal("MISSION COMPLETE: " + magnet.Content, Text("MissionMessage"));
    }

    [Fact]
    public void Sharing_sends_the_score_with_the_death_cam_picture()
    {
        Online();
        Player.HighScore = 64;
        StartRun();
        Crash();
        Click("ReviveClose");
        Run(1.1f);
        Click("Share");
        // The picture written to persistent data must begin with the expected four header bytes.
        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "MyImage.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        AndroidJavaObject intent = AndroidJavaObject.Created.First(o => o.className == "android.content.Intent" && !(o is AndroidJavaClass));
        Assert.Contains(intent.Calls, c => c.method == "putExtra" && ((string)c.args[1]).StartsWith("I scored 64 "));
        Assert.Contains(intent.Calls, c => c.method == "putExtra" && (string)c.args[0] == "android.content.Intent.EXTRA_STREAM");
        Assert.Contains(AndroidJavaObject.Created, o => o.Calls.Any(c => c.method == "startActivity" && c.args[0] == intent));
    }

    [Fact]
    public void Inviting_friends_signs_in_to_Facebook_first()
    {
        Online();
        StartRun();
        Crash();
        // The click shows the wait panel first. After 0.1 s Facebook is logged in and "Success"
        // shown, and 0.6 s later the wait panel is gone.
        Click("Invite");
        Assert.True(Shown("WaitPanel"));
        Run(0.1f);
        Assert.True(SoomlaProfile.IsLoggedIn(Provider.FACEBOOK));
        Assert.Equal("Success", Text("MessagePanelText"));
        Run(0.6f);
        Assert.False(Shown("WaitPanel"));
    }
}
