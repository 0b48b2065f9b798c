/*
 * Parses the options, loads the starting scene, then drives the game one command per line from a
 * script file or standard input until the input ends or the game asks to quit. Run dispatches on
 * each line's first word: input commands act on Input, wait advances time through Frames in fixed
 * 1/60 s engine frames, and show, where and globals print what the engine holds. Start resets the
 * engine and registers the scenes before the first load.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes, loads the first one and plays the game from a
/// command script, one command a line, each frame 1/60 s.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        string scene = "Logo";
        string script = null;
        // An option takes the next argument only when one exists; otherwise it falls through to
        // the last branch, so a trailing "--scene" becomes the script path. Any other argument
        // becomes the script, the last one winning.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
            else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture));
            else script = args[i];
        }
        Start(scene);
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        // QuitRequested is checked before each ReadLine, so once a command makes the game quit no
        // further line is read.
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
            Run(line);
        if (Application.QuitRequested) Console.WriteLine("the game quit");
        return 0;
    }

    // Forgets the engine's state, registers every scene and loads the first one.
    public static void Start(string scene)
    {
        EngineLoop.Reset();
        Application.QuitRequested = false;
        Scenes.RegisterAll();
        SceneManager.LoadScene(scene);
    }

    public static void Frames(float seconds)
    {
        // Rounds to whole frames: 0.5 s gives 30 frames, 0.01 s gives Round(0.6) = 1 frame and
        // 0.005 s gives none; a quit stops the loop early.
        int count = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < count && !Application.QuitRequested; i++) EngineLoop.Frame(FrameTime);
    }

    // Runs one command line; blank lines and comments are skipped.
    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        Console.WriteLine("> " + line);
        // rest keeps the line after the command word with its inner spaces, so "click Main Camera"
        // clicks an object named "Main Camera". A command missing an argument throws
        // IndexOutOfRangeException out of Run.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait": Frames(Number(w[1])); break;
            case "touch": Input.HoldTouch(Number(w[1]), Number(w[2])); break;
            case "untouch": Input.LiftTouches(); break;
            case "mouse": Input.PressMouse(); break;
            case "press": Input.HoldButton(rest); break;
            case "release": Input.ReleaseButton(rest); break;
            case "axis": Input.SetAxis(w[1], Number(w[2])); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "gyro": Input.gyro.attitude = Quaternion.Euler(Number(w[1]), Number(w[2]), Number(w[3])); break;
            case "click": Click(rest); break;
            case "show": Show(); break;
            case "where": Where(rest); break;
            case "globals": Globals(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static GameObject FindAny(string name)
    {
        // Falls back to the first object in EngineLoop.Objects with that exact name when Find
        // returns null, so Click and Where can reach objects Find does not return, such as
        // inactive ones.
        return GameObject.Find(name) ?? EngineLoop.Objects.FirstOrDefault(go => go.name == name);
    }

    static void Click(string name)
    {
        GameObject go = FindAny(name);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null) Console.WriteLine("no button " + name);
        else if (!go.activeInHierarchy) Console.WriteLine(name + " is inactive");
        else if (!button.Click()) Console.WriteLine(name + " is not interactable");
    }

    static void Show()
    {
        Console.WriteLine("scenes: " + string.Join(", ", SceneManager.LoadedSceneNames));
        foreach (GameObject go in EngineLoop.Objects.Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled) Console.WriteLine(go.name + ": " + text.text.Replace("\n", "\\n"));
            Button button = go.GetComponent<Button>();
            // Each active object can print two lines, one for an enabled Text with newlines
            // written as \n and one for an enabled Button, marked locked when not interactable.
            if (button != null && button.enabled) Console.WriteLine("[" + go.name + (button.interactable ? "]" : " locked]"));
        }
    }

    static void Where(string name)
    {
        GameObject go = FindAny(name);
        if (go == null) Console.WriteLine("no object " + name);
        else Console.WriteLine(name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position + " euler " + go.transform.eulerAngles);
    }

    static void Globals()
    {
        foreach (FieldInfo f in typeof(globalVariables).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            object value = f.GetValue(null);
            // Strings are kept out of the list branch since they are IEnumerable too. Inside a
            // list, null prints "null" and a nested collection prints its count, so lists of 3 and
            // 5 items print "[3 points, 5 points]".
            string text = value is IEnumerable items && !(value is string)
                ? "[" + string.Join(", ", items.Cast<object>().Select(v => v == null ? "null" : v is ICollection c ? c.Count + " points" : Convert.ToString(v, CultureInfo.InvariantCulture))) + "]"
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            Console.WriteLine(f.Name + " = " + text);
        }
    }
}
