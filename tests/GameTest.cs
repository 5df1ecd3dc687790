// The harness every test starts from: a fresh host with both scenes registered, its own save and
// server folders, fresh shared instances, Time.timeScale 1, no tweens, and the phone's network on
// (a loopback listener through .NET's proxy setting) or off. A test fails if a script threw.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset();
        foreach (Type t in new[] { typeof(EventManager), typeof(PlayerData), typeof(ProfileManager) })
            t.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        UnityEngine.Random.InitState(7);
        Host.DataPath = Path.Combine(Folder, "device");
        com.shephertz.app42.paas.sdk.csharp.App42API.ServerFolder = Path.Combine(Folder, "server");
        Network.Stop();
        Scenes.Register();
    }

    protected static PlayerData Player => PlayerData.GetInstance();

    protected static void Online() => Network.Start();

    /// <summary>A scene load, then its first frame.</summary>
    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        Host.Step();
    }

    /// <summary>GameScene after the first run's tutorial was played, until the level moves.</summary>
    protected static void StartRun()
    {
        Player.SessionCount = 1;
        Load(Scenes.Game);
        Host.Run(1.5f);
    }

    protected static void Run(float seconds) => Host.Run(seconds);

    protected static void Click(string name)
    {
        Assert.True(Host.Click(name), name + " is not on screen");
        Host.Step();
    }

    protected static void Tap(bool onUI = false)
    {
        Host.Tap(onUI);
        Host.Step();
    }

    protected static void Touch(string tag)
    {
        Assert.True(Example.Player.Touch(tag), "nothing tagged " + tag);
        Host.Step();
    }

    protected static string Text(string name) =>
        UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        string errors = string.Join("\n", Host.Errors);
        Host.Reset();
        Network.Stop();
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        Assert.True(errors.Length == 0, errors);
    }
}
