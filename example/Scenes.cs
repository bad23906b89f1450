// The example's part of Unity's work: the scenes and prefabs of the game, built in code with the
// objects, names, tags, layers, components and public fields that the scripts look up.
using System;
using System.Collections.Generic;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The registered prefabs by their name, with their paths under Assets/Resources.</summary>
    public static readonly Dictionary<string, string> prefabPaths = new Dictionary<string, string>();
    /// <summary>
    /// Caches by name, so every request for one name, across scenes and prefabs, gets the same
    /// Sprite or AudioClip instance.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// The duck prefab, kept so that each build of the level scene can give it to PresentManager.
    /// </summary>
    static GameObject duck;

    /// <summary>Started with ai, the level scene's GmController solves the level.</summary>
    public static void Register(bool ai)
    {
        // One prefab per colour; the foreach variable is fresh on each pass, so each lambda builds
        // its own type rather than the last one.
        foreach (Types type in new[] { Types.red, Types.green, Types.blue, Types.pourpre }) {
            Prefab("figures/" + type, () => Figure(type));
        }
        Prefab("blocks/water", Water);
        Prefab("blocks/wall", () => {
            GameObject wall = Obj("wall");
            wall.AddComponent<BoxCollider2D>();
            wall.AddComponent<SpriteRenderer>().sprite = S("wall");
            return wall;
        });
        // Registered before the duck, whose DuckController takes this prefab as its comment.
        GameObject comment = Prefab("ui/duck_comment", () => {
            GameObject c = Obj("duck_comment");
            c.AddComponent<RectTransform>();
            c.AddComponent<Text>().fontSize = 20;
            c.AddComponent<DuckCommentController>();
            return c;
        });
        duck = Prefab("present/duck", () => {
            GameObject d = Obj("duck");
            d.layer = 8;
            // Half a cell wide and high.
            d.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            d.AddComponent<SpriteRenderer>().sprite = S("duck");
            DuckController controller = d.AddComponent<DuckController>();
            controller.duckCommentPrefub = comment;
            controller.quack = Clip("quack");
            return d;
        });

        // "Location 1" gets only the shared objects, with back leading to GroupsLevel, and the
        // Level builder captures the ai flag for every later build.
        Engine.RegisterScene("Start", StartScene);
        Engine.RegisterScene("GroupsLevel", GroupsScene);
        Engine.RegisterScene("Location 1", () => Common("GroupsLevel"));
        Engine.RegisterScene("Loading", LoadingScene);
        Engine.RegisterScene("Level", () => LevelScene(ai));
    }

    /// <summary>
    /// The path is stored under the built object's name, not under the path: "blocks/wall" is found
    /// by "wall" and a figure by its type name, which is what Program.Save looks up after dropping
    /// "(Clone)".
    /// </summary>
    static GameObject Prefab(string path, Func<GameObject> build)
    {
        GameObject prefab = Engine.RegisterPrefab(path, build);
        prefabPaths[prefab.name] = path;
        return prefab;
    }

    public static Sprite S(string name)
    {
        Sprite sprite;
        // On a miss the assignment both stores and returns the new sprite.
        return sprites.TryGetValue(name, out sprite) ? sprite : sprites[name] = new Sprite(name);
    }

    static AudioClip Clip(string name)
    {
        AudioClip clip;
        return clips.TryGetValue(name, out clip) ? clip : clips[name] = new AudioClip(name);
    }

    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) {
            // With worldPositionStays false the child keeps its local position, rotation and scale
            // instead of being adjusted to keep its world pose.
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    static Text Label(string name, GameObject parent, bool enabled = true)
    {
        Text text = Obj(name, parent).AddComponent<Text>();
        text.enabled = enabled;
        return text;
    }

    static GameObject Button(string name, GameObject parent, bool enabled = true, bool animated = false)
    {
        GameObject go = Obj(name, parent);
        // Button and Image share the enabled flag, so a button made off shows neither in
        // Program.Show.
        go.AddComponent<Button>().enabled = enabled;
        go.AddComponent<Image>().enabled = enabled;
        if (animated) {
            go.AddComponent<Animator>();
        }
        return go;
    }

    static GameObject Panel(string name, string endTrigger = null, string endMethod = null)
    {
        GameObject go = Obj(name);
        // The canvas starts off, so Program.Show hides everything under the panel until a script
        // enables it.
        go.AddComponent<Canvas>().enabled = false;
        Animator animator = go.AddComponent<Animator>();
        if (endTrigger != null) {
            animator.endEvents[endTrigger] = endMethod;
        }
        return go;
    }

    /// <summary>What every screen has: the click sound, the sound setting, analytics, and back.</summary>
    static void Common(string backScreenName)
    {
        Obj("EventSystem").AddComponent<AudioManager>().buttonClick = Clip("click");
        Obj("SoundController").AddComponent<SoundController>();
        GameObject analytics = Obj("GoogleAnalytics");
        analytics.AddComponent<GoogleAnalyticsV3>();
        analytics.AddComponent<GoogleAnalytics>();
        // With null no ScreenControllers is made: Start and Level have none, while GroupsLevel
        // goes back to Start.
        if (backScreenName != null) {
            Obj("ScreenControllers").AddComponent<ScreenControllers>().backScreenName = backScreenName;
        }
    }

    static void StartScene()
    {
        GameObject start = Obj("start_game");
        MainMenu menu = start.AddComponent<MainMenu>();
        menu.soundOnButton = S("sound_on");
        menu.soundOffButton = S("sound_off");
        start.AddComponent<BoxCollider2D>();
        start.AddComponent<Animator>().endEvents["Pressed"] = "onStartGameFinished";
        Obj("sound_button").AddComponent<Image>();
        GameObject text = Obj("start_game_text");
        text.AddComponent<TextMesh>();
        text.AddComponent<StartSceneLocal>();
        Common(null);
        Obj("FpsLimiter").AddComponent<FpsLimiter>();
        GameObject cloud = Obj("cloud");
        cloud.AddComponent<Animator>();
        cloud.AddComponent<CloudController>();
    }

    static void GroupsScene()
    {
        Obj("GroupLevelsLocal").AddComponent<GroupLevelsLocal>();
        foreach (string name in new[] { "Location 1", "coming_soon" }) {
            // Each location object gets a child "new_text_property" with a MadText, which
            // Program.Show prints when it holds text.
            Obj("new_text_property", Obj(name)).AddComponent<MadText>();
        }
        // Both labels count "Location 1", and each writes to a Text on its own object.
        AcquiredStartsLabel acquired = Obj("acquired_stars").AddComponent<AcquiredStartsLabel>();
        acquired.locationName = "Location 1";
        acquired.label = acquired.gameObject.AddComponent<Text>();
        AvailableStarsLabel available = Obj("available_stars").AddComponent<AvailableStarsLabel>();
        available.locationName = "Location 1";
        available.label = available.gameObject.AddComponent<Text>();
        Common("Start");
    }

    static void LoadingScene()
    {
        Obj("LoadingScreenController").AddComponent<LoadingScreenController>();
        Obj("text").AddComponent<MadText>();
        // MadLevelLoadingScreen raises its progress to 1 over one second of frames and then opens
        // the current level's scene.
        Obj("MadLevelLoadingScreen").AddComponent<MadLevelLoadingScreen>();
        GameObject bar = Obj("bar");
        bar.AddComponent<MadSprite>();
        bar.AddComponent<MadLevelLoadingBar>();
    }

    static void LevelScene(bool ai)
    {
        // Made first, so that its Start (which finds ai_result) runs before GmController's.
        DisplayController display = Obj("DisplayController").AddComponent<DisplayController>();
        display.soundOnButton = S("sound_on");
        display.soundOffButton = S("sound_off");
        display.uncheckedScoreStart = S("star_unchecked");
        display.checkedScoreStart = S("star_checked");
        display.checkedWinStart = S("star_win");
        // _GM carries the tag "GM" and holds the game's controllers, wired to GmController's
        // fields below.
        GameObject gm = Obj("_GM", null, "GM");
        gm.AddComponent<Settings>().moveDistance = 1f;
        GmController controller = gm.AddComponent<GmController>();
        controller.winSound = Clip("win");
        controller.duckLose = Clip("duck_lose");
        // Only here does the --ai flag reach the game.
        controller.letAiWork = ai;
        ControlsController controls = gm.AddComponent<ControlsController>();
        controls.moveSound = Clip("move");
        controls.mergeSound = Clip("merge");
        gm.AddComponent<PresentManager>().duckPrefab = duck;
        gm.AddComponent<InternetChecker>();
        // The ad plug-ins live on _GM and are handed to GmController directly.
        controller.interstitialAd = gm.AddComponent<InterstitialAdPlugin>();
        controller.bannerAd = gm.AddComponent<BannerAdPlugin>();

        Common(null);
        Obj("ShareController").AddComponent<ShareController>();
        Obj("GiftController").AddComponent<GiftController>();
        Obj("MetricsController").AddComponent<MetricsController>();
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(1.5f, 1.5f, -10f);
        GameObject hand = Obj("handPointer");
        // The animator starts off, so Show lists none for the hand until it is enabled.
        hand.AddComponent<Animator>().enabled = false;
        Obj("hand", hand).AddComponent<SpriteRenderer>().sprite = S("hand");

        GameObject ui = Obj("ui_canvas");
        ui.AddComponent<Canvas>();
        // Sized to the screen in pixels.
        ui.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        Label("MetricsText", ui);
        foreach (string star in new[] { "s1", "s2", "s3" }) {
            Obj(star, ui).AddComponent<Image>();
        }
        Label("movesTextBox", ui);
        Label("movesTotalTextBox", ui);
        Obj("movesBg", ui).AddComponent<Animator>();
        // The pause button is on and animated; ram_button starts off.
        Button("pausetButton", ui, true, true);
        Button("ram_button", ui, false);

        GameObject aiCanvas = Obj("ai_canvas");
        // The canvas starts off, so Show hides ai_result until something turns it on.
        aiCanvas.AddComponent<Canvas>().enabled = false;
        Label("ai_result", aiCanvas);

        GameObject pause = Panel("pause_canvas", "hide", "onPauseMenuAnimationFinished");
        pause.AddComponent<PauseMenuController>();
        Button("soundButton", pause, true, true);
        Button("levelsButton", pause, true, true);
        Button("resumeButton", pause, true, true);

        GameObject skip = Panel("SkipLevelPanel");
        Label("skipLevelText", skip);
        Label("skipLevelText2", skip);
        // The timer and the no-internet warning start off; the two texts and the button are on.
        Label("skipLevelTimer", skip, false);
        Label("internetNotAvaliableWarn", skip, false);
        Button("skipLebelButton", skip);

        GameObject rate = Panel("RateGamePanel");
        Label("rateGameText", rate);
        for (int i = 1; i <= 5; i++) {
            Obj("rateStar" + i, rate).AddComponent<Image>();
        }
        Button("rateConfirmlButton", rate, false);
        // Panel returns the panel object, so each of these two panels gets its single label in one
        // line.
        Label("presentText", Panel("PresentPanel"));
        Label("presentResultText", Panel("PresentResultPanel"));

        GameObject end = Panel("NextLevelPanel");
        Obj("winStrip", end).AddComponent<Image>();
        // For i from 1 to 3: star fsi with Image and Animator, and a sibling starHolderi with
        // Animator holding the label starMovesi.
        for (int i = 1; i <= 3; i++) {
            GameObject star = Obj("fs" + i, end);
            star.AddComponent<Image>();
            star.AddComponent<Animator>();
            GameObject holder = Obj("starHolder" + i, end);
            holder.AddComponent<Animator>();
            Label("starMoves" + i, holder);
        }
        Label("fMovesTextBoxLabel", end);
        Label("fMovesTextBox", end);
        Button("winNextLevelButton", end, true, true);
        Button("ram_button_fs", end, false);
        // The lose sign starts off.
        Label("loseSign", end, false);
    }

    /// <summary>A one-block figure: the block has its connection sprites, a one-cell collider, a
    /// child "sprites" with b1 to b6 and f1 to f7, and a hat, a moustache and eyes.</summary>
    static GameObject Figure(Types type)
    {
        // The root is named after the type, e.g. "red", which becomes the prefab's key in
        // prefabPaths; its one block sits at the root's origin.
        GameObject figure = Obj(type.ToString(), null, "figure");
        figure.AddComponent<MovableFigureController>().type = type;
        GameObject block = Obj("block", figure);
        block.AddComponent<BoxCollider2D>();
        MovableBlockController controller = block.AddComponent<MovableBlockController>();
        NamedSprites(controller);
        GameObject pieces = Obj("sprites", block);
        // Red, green and blue get their own colours; any other type, here pourpre, gets purple,
        // used only to tint the six backgrounds.
        Color color = type == Types.red ? new Color(1, 0.2f, 0.2f) : type == Types.green ? new Color(0.2f, 0.9f, 0.2f)
            : type == Types.blue ? new Color(0.2f, 0.4f, 1) : new Color(0.6f, 0.2f, 0.7f);
        // i runs from 1 to 7: backgrounds b1 to b6 only up to 6, foregrounds f1 to f7 on every
        // pass.
        for (int i = 1; i <= 7; i++) {
            if (i <= 6) {
                SpriteRenderer bg = Obj("b" + i, pieces, "jellyBg").AddComponent<SpriteRenderer>();
                bg.sprite = S("jelly_bg");
                bg.color = color;
            }
            Obj("f" + i, pieces, "jellyFg").AddComponent<SpriteRenderer>().sprite = S("jelly_fg");
        }
        Obj("hat", block).AddComponent<HatController>();
        GameObject moustache = Obj("moustache", block);
        moustache.AddComponent<Animator>();
        moustache.AddComponent<MoustacheController>();
        GameObject eyes = Obj("eyes", block);
        eyes.AddComponent<Animator>();
        eyes.AddComponent<EyeController>();
        return figure;
    }

    /// <summary>Gives each Sprite field of the block a placeholder named after the field.</summary>
    static void NamedSprites(BlockController controller)
    {
        // GetFields gives public fields only; exactly the Sprite-typed ones are filled, each with
        // the cached sprite named after the field, so every block of a type shares them.
        foreach (var field in controller.GetType().GetFields()) {
            if (field.FieldType == typeof(Sprite)) {
                field.SetValue(controller, S(field.Name));
            }
        }
    }

    /// <summary>Water: a figure of type none of three blocks in a row, each with a hole.</summary>
    static GameObject Water()
    {
        GameObject water = Obj("water", null, "figure");
        // Type none makes Program.Board draw these blocks as '~'; the blocks, not the root, carry
        // the colliders.
        water.AddComponent<FigureController>().type = Types.none;
        for (int i = 0; i < 3; i++) {
            GameObject block = Obj("water_block", water);
            // Blocks at local x 0, 1 and 2, one cell apart.
            block.transform.localPosition = new Vector3(i, 0, 0);
            block.AddComponent<SpriteRenderer>().sprite = S("water");
            block.AddComponent<BoxCollider2D>();
            UnmovebleBlockController controller = block.AddComponent<UnmovebleBlockController>();
            NamedSprites(controller);
            // Each hole starts with its renderer off.
            Obj("hole", block).AddComponent<SpriteRenderer>().enabled = false;
        }
        return water;
    }
}
