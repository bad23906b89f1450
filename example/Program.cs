// The start: does Unity's part. Registers the scenes and prefabs, opens "Start", then reads one
// command a line from standard input and runs frames after each (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The whole argument list is searched, so --ai may stand at any position; registration
        // comes first because "Start" is one of the scenes it adds.
        Scenes.Register(args.Contains("--ai"));
        Engine.LoadScene("Start");
        // Two frames run before the first command is read, so the opened scene has had frames of
        // its own.
        Engine.Frames(2);
        string line;
        // The quit flag is checked before each read, so the loop stops right after the command
        // that quits, or at end of input when ReadLine gives null.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
            // Blank and comment lines are skipped without being echoed; the # test uses the
            // untrimmed line, so an indented "# x" is run as a command.
            if (line.Trim().Length == 0 || line.StartsWith("#")) {
                continue;
            }
            Console.WriteLine("> " + line);
            // A failing command prints only its message and the loop goes on with the next line;
            // whatever the command changed before failing stays as it is.
            try {
                Execute(line);
            } catch (Exception e) {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    /// <summary>Runs one command; most are followed by two and a half seconds of frames.</summary>
    public static void Execute(string line)
    {
        // Words are split on single spaces, so a doubled space gives an empty word; rest is
        // everything after the command word, inner spaces kept, for names such as "Main Camera".
        string[] words = line.Trim().Split(' ');
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0]) {
            case "key":
                // Only the first letter is raised and "Arrow" appended: "key left" gives
                // LeftArrow, "key up" UpArrow; only escape is mapped to Escape, with no suffix.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1] == "escape" ? "Escape" : char.ToUpper(words[1][0]) + words[1].Substring(1) + "Arrow");
                // The key is down for exactly one frame and released before the common wait.
                Input.SetKeyDown(key);
                Engine.Frame();
                Input.SetKeyUp(key);
                break;
            case "swipe":
                // The move spreads over three frames; dx and dy are screen pixels, parsed with the
                // current culture.
                Swipe(float.Parse(words[1]), float.Parse(words[2]), 3);
                break;
            case "click":
                Engine.Click(Find(rest));
                break;
            case "press":
                // Form "press object component method [argument]": the object name must be one
                // word, the component is matched by its class's short name, and a missing one
                // makes First throw.
                Component target = Find(words[1]).GetComponents<Component>().First(c => c.GetType().Name == words[2]);
                string arg = string.Join(" ", words.Skip(4));
                // With no argument the first public method of that name with no parameters is
                // chosen, otherwise one with a single parameter; the text is converted to that
                // parameter's type, so "press x C M 3" passes the int 3 to M(int).
                var method = target.GetType().GetMethods().First(m => m.Name == words[3] && m.GetParameters().Length == (arg == "" ? 0 : 1));
                method.Invoke(target, arg != "" ? new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType) } : null);
                break;
            case "level":
                // MadLevel opens the loading scene first when one is configured, and its screen
                // takes one second, so this extra second plus the common wait lets the level's own
                // scene open.
                MadLevel.LoadLevelByName(rest);
                Engine.Wait(1f);
                break;
            case "background":
                Engine.SendToBackground();
                break;
            // wait, show and quit return early and skip the common wait below; every other command
            // falls through to it.
            case "wait":
                Engine.Wait(float.Parse(words[1]));
                return;
            case "show":
                Show();
                return;
            case "save":
                Save();
                break;
            case "load":
                new XmlLevelBuilder(rest).buildLevel();
                break;
            case "quit":
                Application.Quit();
                return;
            default:
                throw new ArgumentException("Unknown command: " + words[0]);
        }
        Engine.Wait(2.5f);
    }

    /// <summary>
    /// GameObject.Find gives null when nothing matches; the exception turns that into a message the
    /// main loop prints.
    /// </summary>
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) {
            throw new ArgumentException("No object named " + name);
        }
        return go;
    }

    /// <summary>A touch that begins, moves by (dx, dy) pixels over the given frames, and ends.</summary>
    public static void Swipe(float dx, float dy, int frames)
    {
        // The touch starts at the screen centre. With frames = 3 the loop runs five frames: Began
        // at the centre, Moved at a third, two thirds and all of (dx, dy), then Ended at the full
        // offset, since part stays at 1.
        var from = new Vector2(Screen.width / 2, Screen.height / 2);
        for (int i = 0; i <= frames + 1; i++) {
            float part = Math.Min(i, frames) / (float)frames;
            TouchPhase phase = i == 0 ? TouchPhase.Began : i <= frames ? TouchPhase.Moved : TouchPhase.Ended;
            Input.SetTouches(new Touch { position = from + new Vector2(dx * part, dy * part), phase = phase });
            Engine.Frame();
        }
    }

    /// <summary>The level's figures as a grid, one character a cell, top row first.</summary>
    public static string Board()
    {
        GmController gm = GmController.instance;
        GameObject holder = LevelBuilderGenerator.findBlocksHolder();
        // Without a GmController instance or a blocks holder the result is empty, and Show then
        // prints no board.
        if (gm == null || holder == null) {
            return "";
        }
        var cells = new Dictionary<Tuple<int, int>, char>();
        foreach (Transform child in holder.GetComponentsInChildren<Transform>()) {
            FigureController figure = child.parent == null ? null : child.parent.GetComponent<FigureController>();
            // A cell is each child of an object carrying a FigureController, such as the water's
            // blocks, and each direct child of the holder that has a BoxCollider2D, such as a
            // wall.
            if (figure != null || child.GetComponent<BoxCollider2D>() != null && child.parent == holder.transform) {
                // Walls give '#', type none (water) gives '~', other figures the first letter of
                // their type's name, so red gives 'r' and pourpre 'p'.
                char c = figure == null ? '#' : figure.type == Types.none ? '~' : figure.type.ToString()[0];
                // Positions are rounded to whole cells; two pieces on one cell keep whichever was
                // visited last.
                cells[Tuple.Create((int)Math.Round(child.position.x), (int)Math.Round(child.position.y))] = c;
            }
        }
        // The duck is written last, so 'D' covers any piece on its cell.
        GameObject duck = GameObject.Find("duck_present");
        if (duck != null) {
            cells[Tuple.Create((int)Math.Round(duck.transform.position.x), (int)Math.Round(duck.transform.position.y))] = 'D';
        }
        Bounds b = gm.moveBounds;
        var rows = new List<string>();
        // Rows run from the top down and columns from the left, over the whole numbers inside
        // moveBounds: centre (1.5, 1.5) with extents (2, 2) gives y from 3 down to 0 and x from 0
        // to 3, a 4 by 4 grid, with '.' where nothing sits.
        for (int y = (int)Math.Floor(b.center.y + b.extents.y); y >= (int)Math.Ceiling(b.center.y - b.extents.y); y--) {
            string row = "";
            for (int x = (int)Math.Ceiling(b.center.x - b.extents.x); x <= (int)Math.Floor(b.center.x + b.extents.x); x++) {
                char c;
                row += cells.TryGetValue(Tuple.Create(x, y), out c) ? c : '.';
            }
            rows.Add(row);
        }
        return string.Join("\n", rows);
    }

    /// <summary>Prints the board and what the UI shows: canvases, texts, buttons and images that are
    /// on, and the animators' bools and triggers.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + ", level " + MadLevel.currentLevelName);
        string board = Board();
        if (board.Length > 0) {
            Console.WriteLine(board);
        }
        // Every object with a Transform is visited once; disabled behaviours are left out below,
        // so a Canvas that is off never prints "canvas on".
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)) {
            var parts = new List<string>();
            if (Hidden(go)) {
                continue;
            }
            foreach (Component c in go.GetComponents<Component>()) {
                if (c is Behaviour && !((Behaviour)c).enabled) {
                    continue;
                }
                if (c is Canvas) parts.Add("canvas on");
                if (c is Text && !string.IsNullOrEmpty(((Text)c).text)) parts.Add("text \"" + ((Text)c).text.Replace("\n", " / ") + "\"");
                if (c is TextMesh) parts.Add("text \"" + ((TextMesh)c).text + "\"");
                if (c is MadText) parts.Add("text \"" + ((MadText)c).text + "\"");
                if (c is MadSprite) parts.Add("fill " + ((MadSprite)c).fillValue.ToString("0.00"));
                if (c is Button) parts.Add("button");
                if (c is Image && ((Image)c).sprite != null) parts.Add("image " + ((Image)c).sprite.name);
                Animator a = c as Animator;
                // An animator is listed only when it holds some bool or trigger; bools print as
                // name=value and triggers as name! in one list.
                if (a != null && (a.bools.Count > 0 || a.triggers.Count > 0)) {
                    parts.Add("animator " + string.Join(" ", a.bools.Select(e => e.Key + "=" + e.Value).Concat(a.triggers.Select(t => t + "!"))));
                }
            }
            if (parts.Count > 0) {
                Console.WriteLine("  " + go.name + ": " + string.Join(", ", parts));
            }
        }
    }

    /// <summary>Under a canvas that is off, or a piece of the board.</summary>
    static bool Hidden(GameObject go)
    {
        // Only ancestors are checked, from the parent up, so an object whose own canvas is off is
        // still visited; the holder's pieces are left out because Board already draws them.
        for (Transform t = go.transform.parent; t != null; t = t.parent) {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled || t.tag == LevelBuilderGenerator.BLOCKS_HOLDER_TAG) {
                return true;
            }
        }
        return false;
    }

    /// <summary>The level editor's save: the blocks of the open level, each under its prefab's path,
    /// with the level's moves, star coefficients and bounds, as the next free Level_N.xml.</summary>
    public static string Save()
    {
        GmController gm = GmController.instance;
        var prefabs = new List<LevelBuilderGenerator.PrefabInfo>();
        foreach (Transform child in LevelBuilderGenerator.findBlocksHolder().GetComponentsInChildren<Transform>()) {
            // Only direct children of the holder are saved; a figure's blocks come in through the
            // figure case below.
            if (child.parent == null || child.parent.tag != LevelBuilderGenerator.BLOCKS_HOLDER_TAG) {
                continue;
            }
            // The "(Clone)" suffix is dropped to get the name Scenes.Prefab stored, e.g. "wall"
            // gives "blocks/wall" and so "Assets/Resources/blocks/wall.prefab" before normalizing;
            // a name not registered there throws.
            string path = LevelBuilderGenerator.normalizePrefabPath("Assets/Resources/" + Scenes.prefabPaths[child.name.Replace("(Clone)", "")] + ".prefab");
            bool figure = child.GetComponent<MovableFigureController>() != null;
            // A movable figure becomes one entry per block, all under the figure's prefab path and
            // each at its block's world position; any other child, such as water, is one entry at
            // its own position.
            foreach (Transform at in figure ? child.GetComponentsInChildren<MovableBlockController>().Select(b => b.transform) : new[] { child }) {
                prefabs.Add(new LevelBuilderGenerator.PrefabInfo { prefabPath = path, positionX = at.position.x, positionY = at.position.y, positionZ = at.position.z });
            }
        }
        string name = LevelBuilderGenerator.getFreeFilelName();
        // Moves, star coefficients and bounds come from the running GmController, so the level
        // scene has to be open.
        LevelBuilderGenerator.generateFile(name, prefabs, gm.bestMovesCount, gm.threeStrarsCof, gm.twoStrarsCof, gm.oneStrarsCof, gm.moveBounds);
        Debug.Log("Saved " + name);
        return name;
    }
}
