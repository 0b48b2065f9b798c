using System;
using System.IO;
using System.Linq;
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

    // Invoking the type initializer again does not run it, so globalVariables' defaults are copied
    // once, before any test changes them, and put back before each test.
    static readonly (FieldInfo field, object value)[] Defaults = typeof(globalVariables)
        .GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefsFile;
        foreach (var (field, value) in Defaults) field.SetValue(null, value is Array array ? array.Clone() : value);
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
