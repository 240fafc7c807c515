using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads scene 0 through the player's own set-up, with PlayerPrefs in a temporary file.
/// </summary>
static class TestScene
{
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "companion-tests-" + Guid.NewGuid().ToString("N") + ".xml");

    /// <summary>A first start on a fresh install: no PlayerPrefs, game time running, a seeded Random.</summary>
    public static GameController Start()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        File.Delete(prefsFile);
        PlayerPrefs.Reload();
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(7);
        Scene.Load();
        Engine.Step();
        return GameController.Instance;
    }

    /// <summary>What the game logs while the action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try { action(); }
        finally { Console.SetError(console); }
        return log.ToString();
    }
}
