using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game as the phone does, in a fresh data folder.
/// </summary>
static class Play
{
    public static string NewData() => Launch(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));

    /// <summary>A new launch on a phone whose data folder is dir; the running game ends first.</summary>
    public static string Launch(string dir)
    {
        EngineHost.Reset(dir);
        UnityEngine.Random.InitState(7);
        GameAnalyticsSDK.GameAnalytics.Events.Clear();
        GarvotroAnalyticsManager.Events.Clear();
        Scenes.Register();
        return dir;
    }

    /// <summary>The game scene, with the level the developers' testLevel hook names, until its buttons are up.</summary>
    public static void Start(string level = null)
    {
        EngineHost.LoadScene(1);
        if (level != null) UnityEngine.Object.FindObjectOfType<LevelController>().testLevel = Resources.Load<LevelData>("Levels/" + level);
        EngineHost.Run(2);
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static void Tap(string name) => EngineHost.Tap(GameObject.Find(name));
    public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    public static EnemyEvents[] Figures => Get<LevelController>().currentLevelObject.GetComponentsInChildren<EnemyEvents>(true);
    public static int Standing => Figures.Count(f => f.isAlive && !f.isShouldntKill);
    public static bool Shown(string name) => Find(name) != null;
    public static GameData Data => Get<GameController>().GetGameData();

    /// <summary>What the game writes to standard output while the action runs.</summary>
    public static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }
}
