// One launch of the game for a test, through the example host: a fixed seed, a PlayerPrefs file of
// its own, and every line a player would see or hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun : IDisposable
{
    public readonly List<string> lines = new List<string>();
    public readonly string prefs;
    readonly bool ownPrefs;

    public GameRun(int seed = 1, string prefsFile = null, bool android = false)
    {
        ownPrefs = prefsFile == null;
        prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        Engine.output = lines.Add;
        Host.Launch(seed, prefs, android);
    }

    /// <summary>Input script commands, as the host reads them (wait, tap, axis, tilt, type, swipe, show).</summary>
    public GameRun Do(params string[] commands)
    {
        foreach (string c in commands) Host.Do(c);
        return this;
    }

    /// <summary>The lines printed since index `from`.</summary>
    public List<string> Since(int from) { return lines.Skip(from).ToList(); }

    public bool Saw(string line) { return lines.Contains(line); }

    /// <summary>The first active component of that type in the scene.</summary>
    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).FirstOrDefault();
    }

    public void Dispose()
    {
        Engine.output = Console.WriteLine;
        if (ownPrefs && File.Exists(prefs)) File.Delete(prefs);
    }
}
