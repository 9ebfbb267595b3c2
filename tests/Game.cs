// Starts a scene in a fresh temp folder and drives it as a player would (through the engine stand-in's player API).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public static class Game
{
    public static string DataDir;

    public static void Start(string scene = "Launch", string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(7);
        typeof(Launch).Assembly.GetTypes();
        Engine.Start(scene, DataDir);
        Engine.Wait(2);
    }

    public static GameObject Find(string name) => Engine.FindActive(name);
    public static bool Shows(string name) => Engine.FindActive(name) != null;
    public static string Text(string name) => Engine.FindActive(name)?.GetComponent<UnityEngine.UI.Text>()?.text;
    public static void Click(string name) { Assert.True(Engine.Click(name), "could not tap " + name); Engine.Wait(1); }

    /// <summary>No exception was logged.</summary>
    public static void NoErrors() => Assert.Empty(Engine.Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error")));

    /// <summary>No exception or error was logged, beside LORVOTEC's "无可用…" (no ad is ever ready here).</summary>
    public static void NoErrorsBesideNoAd() => Assert.Empty(Engine.Log.Where(l => (l.StartsWith("Exception") || l.StartsWith("Error")) && !l.StartsWith("Error: 无可用")));
}
