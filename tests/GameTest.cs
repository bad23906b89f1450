/*
 * Base class for the game tests: its constructor brings the process-wide state back to a known
 * start before each test, and Dispose undoes the one redirection it makes. The reset covers the
 * working directory, the prefs file, the reachability variable, the engine, the scenes, and
 * several private static fields of game classes, which it writes through reflection. Because all
 * of this is static and shared, the assembly attribute turns off parallel runs. The protected
 * helpers then drive a test: they open levels, send commands to Program.Execute, replace the
 * board, and read texts, canvases, animators and sprites by object name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from empty prefs and a fresh scene, with the example's scenes and
/// prefabs, in the test output folder (which holds a copy of Assets/Resources).</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Collects everything written to Console after the constructor ends; Debug.Log writes there,
    /// so tests look in it for lines such as "[sound] ..." and "[ad] ...".
    /// </summary>
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        // Resources.Load and the Localization files are resolved against the current directory, so
        // it must point at the output folder before any scene loads.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        // PlayerPrefs reads this variable every time it needs the path, so DeleteAll below removes
        // test-prefs.txt and not a PlayerPrefs.txt in some other folder.
        Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(AppContext.BaseDirectory, "test-prefs.txt"));
        // Passing null removes the variable, so a value of "none" left by a reachability test does
        // not carry over to the next test.
        Environment.SetEnvironmentVariable("UNITY_REACHABILITY", null);
        Scenes.Register(false);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Application.targetFrameRate = -1;
        // Each name is looked up with GetField as a private static field; if a field is renamed,
        // GetField returns null and SetValue throws, so the constructor fails before the test
        // starts.
        SetStatic(typeof(GmController), "loseSequence", 0);
        SetStatic(typeof(GmController), "lastLevelName", null);
        SetStatic(typeof(GmController), "AI", null);
        SetStatic(typeof(InterstitialAdPlugin), "interstitial", null);
        SetStatic(typeof(InterstitialAdPlugin), "interstitialSkipLevel", null);
        SetStatic(typeof(InterstitialAdPlugin), "nextTimeToShowInterstitial", 0f);
        SetStatic(typeof(MadLevel), "current", null);
        typeof(InternetChecker).GetProperty("internelAvaliable").SetValue(null, false);
        // Redirected last, so output from the reset steps above still goes to the real console.
        Console.SetOut(output);
    }

    /// <summary>
    /// Puts back the Console writer saved in the console field when the object was built.
    /// </summary>
    public void Dispose() { Console.SetOut(console); }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Opens a level as its icon does, through the loading screen.</summary>
    protected static void Open(string level)
    {
        // Goes through the Loading scene; 2.5 seconds of engine time lets that screen finish and
        // the level scene open.
        MadLevel.LoadLevelByName(level);
        Engine.Wait(2.5f);
    }

    protected static void Run(string command) { Program.Execute(command); }

    /// <summary>Replaces the open level's blocks with a board drawn top row first: r g b p figures,
    /// # a wall, ~ the first of three water blocks.</summary>
    protected static void Board(params string[] rows)
    {
        // Each character becomes one block element, and '.' or any other character gives a null
        // path and is skipped. Example with four rows: 'r' at row 0, column 0 gets position_x 0
        // and position_y 3, and '#' at row 3, column 0 gets 0 and 0. A 'p' maps to
        // "figures/pourpre".
        string blocks = "";
        for (int row = 0; row < rows.Length; row++) {
            for (int x = 0; x < rows[row].Length; x++) {
                char c = rows[row][x];
                string path = c == '#' ? "blocks/wall" : c == '~' ? "blocks/water" : "rgbp".Contains(c) ? "figures/" + new[] { "red", "green", "blue", "pourpre" }["rgbp".IndexOf(c)] : null;
                if (path != null) {
                    blocks += "<block prefab_path=\"" + path + "\" position_x=\"" + x + "\" position_y=\"" + (rows.Length - 1 - row) + "\" position_z=\"0\" />";
                }
            }
        }
        // The bounds are fixed at centre 1.5, 1.5 with extents 2, so in x and y they span -0.5 to
        // 3.5.
        File.WriteAllText(Path.Combine(LevelBuilderGenerator.levelsPath, "Test.xml"),
            "<level best_moves_count=\"1\"><blocks>" + blocks + "</blocks><bounds center_x=\"1.5\" center_y=\"1.5\" extents_x=\"2\" extents_y=\"2\" extents_z=\"1\" /></level>");
        // buildLevel reads Test.xml, so the file is deleted only after the build has run.
        new XmlLevelBuilder("Test").buildLevel();
        File.Delete(Path.Combine(LevelBuilderGenerator.levelsPath, "Test.xml"));
        Engine.Frame();
        // Called after one engine frame has run over the newly built blocks.
        GmController.instance.initFigures();
    }

    /// <summary>
    /// GameObject.Find gives null when no object has the name, and the GetComponent call then
    /// throws.
    /// </summary>
    protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    protected static string TextOf(string name) { return Get<Text>(name).text; }
    protected static bool CanvasOn(string name) { return Get<Canvas>(name).enabled; }
    protected static Animator AnimatorOf(string name) { return Get<Animator>(name); }
    protected static string SpriteOf(string name) { return Get<Image>(name).sprite.name; }

    protected static void Key(string key) { Run("key " + key); }
    /// <summary>
    /// Builds a command such as "press _GM GmController restartLevel", and adds the argument only
    /// when one is given.
    /// </summary>
    protected static void Press(string obj, string component, string method, string arg = null) { Run("press " + obj + " " + component + " " + method + (arg == null ? "" : " " + arg)); }

    protected static void Complete(params int[] levels)
    {
        foreach (int level in levels) {
            // Marks each level as completed in the profile under the name "Level " plus its
            // number, with no play needed.
            MadLevelProfile.SetCompleted("Level " + level, true);
        }
    }
}
