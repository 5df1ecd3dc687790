// The run's helpers: GameScene's shared instance and runner, objects of the pools put in the
// runner's way as the generators would, and waiting for what the run brings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class RunTest : GameTest
{
    protected static GameData Game => GameData.GetInstance();
    protected static Transform Runner => Game.MainAgent.PlayerTransform;
    protected static Animator Looks => Game.MainAgent.Agent.GetComponent<Animator>();
    /// <summary>What the game logged since the test began or the log was last cleared.</summary>
    protected static readonly List<string> log = new List<string>();

    static RunTest()
    {
        Host.Logged += log.Add;
    }

    protected RunTest()
    {
        log.Clear();
    }

    /// <summary>An object of the pools, put in the runner's way as the generators would.</summary>
    protected static GameObject Place(string name, float ahead = 3f, float? y = null)
    {
        GameObjectsManager pools = Game.GameObjsManager;
        GameObject o = pools.Obstacles.Concat(pools.PowerUps).Concat(pools.Coins).Concat(pools.Droplets)
            .First(g => g.name == name && !g.activeSelf);
        o.SetActive(true);
        o.transform.position = new Vector3(Runner.position.x + ahead, y ?? Runner.position.y - 1f, 0f);
        return o;
    }

    protected static void Until(Func<bool> done, float seconds = 60f)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
        Assert.True(done(), "not done in " + seconds + " s");
    }

    protected static void Crash()
    {
        Place("Box");
        Touch("Box");
        Run(1.1f);
    }

    /// <summary>Runs into the next elevator, lands in it and rides to its destination.</summary>
    protected static void RideElevator()
    {
        Until(() => Game.GameObjsManager.Elevators.Any(e => e.activeSelf && e.transform.position.x > Runner.position.x), 40f);
        Transform elevator = Game.GameObjsManager.Elevators.First(e => e.activeSelf && e.transform.position.x > Runner.position.x).transform;
        Until(() => Runner.position.x > elevator.position.x + 8f, 30f);
        Assert.True(Example.Player.Land());
        Touch("Elevator");
        Run(6f);
    }

    /// <summary>Other players' stored bests, as their own runs left them on the server.</summary>
    protected static void StoreScores(params (string name, int distance)[] players)
    {
        foreach (var (name, distance) in players)
        {
            Player.UserName = name;
            ProfileManager.GetInstance.SubmitScore(distance);
            ProfileManager.GetInstance.SubmitScoreInStorage(distance);
            Host.Step();
            Host.Step();
        }
        Player.UserName = string.Empty;
    }
}
