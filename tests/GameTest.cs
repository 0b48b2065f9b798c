using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, fresh globalVariables, an empty prefs file of its own and a
/// fixed random seed; helpers to play the host's scenes with its commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefsFile;
        GlobalDefaults.Restore();
        RewardBasedVideoAd.ResetInstance();
        Advertisement.NextResult = ShowResult.Finished;
        UnityEngine.Random.InitState(1);
        EngineLoop.Reset();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Time.timeScale = 1;
        if (File.Exists(prefsFile)) File.Delete(prefsFile);
    }

    protected static void Start(string scene) { Program.Start(scene); }

    protected static void Wait(float seconds) { Program.Frames(seconds); }

    // Runs host commands, one a line, as a player's script would.
    protected static void Play(string script)
    {
        foreach (string line in script.Split('\n')) Program.Run(line);
    }

    protected static GameObject Obj(string name) { return EngineLoop.Objects.FirstOrDefault(go => go.name == name); }

    protected static T Get<T>(string name) where T : class { return Obj(name).GetComponent<T>(); }

    protected static string[] Scenes() { return UnityEngine.SceneManagement.SceneManager.LoadedSceneNames.ToArray(); }
}

/// <summary>
/// globalVariables' first values, taken when the test assembly loads: each test starts from them.
/// </summary>
static class GlobalDefaults
{
    static (FieldInfo field, object value)[] values;

    static object Copy(object value) { return value is Array array ? array.Clone() : value; }

    [ModuleInitializer]
    internal static void Take()
    {
        values = typeof(globalVariables).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (f, Copy(f.GetValue(null)))).ToArray();
    }

    public static void Restore()
    {
        foreach (var (field, value) in values) field.SetValue(null, Copy(value));
    }
}
