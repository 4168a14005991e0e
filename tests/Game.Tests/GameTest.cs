using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Lays out the scene as the start does and drives it with the typed commands, in-process, on a
/// stand-in set back before each test and prefs in a fresh temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_Folder);
        Reset();
        // The no-ads guide shows once, at the first start; tests of other screens begin past it.
        PlayerPrefs.SetInt(PrefsKey.IsNoAdsGuide.ToString(), 1);
    }

    public void Dispose()
    {
        if (Directory.Exists(m_Folder))
        {
            Directory.Delete(m_Folder, true);
        }
    }

    /// <summary>The stand-in set back and TableMgr's instance cleared, as a new process has them.</summary>
    protected static void Reset()
    {
        PlayerLoop.Reset();
        typeof(TableMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Pref(PrefsKey key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    /// <summary>Starts the game and runs the commands; returns what was printed.</summary>
    protected static string Start(params string[] commands)
    {
        return Capture(() =>
        {
            Program.LayOutScene();
            PlayerLoop.Run(new StringReader(string.Join("\n", commands)));
        });
    }

    protected static string Run(params string[] commands)
    {
        return Capture(() => PlayerLoop.Run(new StringReader(string.Join("\n", commands))));
    }

    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", output.ToString());
        return output.ToString();
    }

    /// <summary>A restart: the process ends and starts again with the saved prefs.</summary>
    protected static string Restart(params string[] commands)
    {
        Reset();
        return Start(commands);
    }

    protected static bool Open(string name)
    {
        return GameObject.Find(name + "(Clone)") != null;
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
