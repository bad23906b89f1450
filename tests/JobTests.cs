/*
 * Each Fact plays one feature of the game through real scenes, starting from the state that
 * GameTest resets. Tests load scenes or levels, send keys, clicks and presses through Program, and
 * move engine time forward with Frames and Wait. They then check texts, canvases, animator states,
 * PlayerPrefs, the profile and the captured console output.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, played through the example's scenes as a player would.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The Start scene gets two frames before the click so that it can set up its text. With no
    /// last_level pref the tap opens Level 1, and with last_level set to "Level 3" it opens that
    /// level.
    /// </summary>
    [Fact]
    public void StartMenuTapOpensTheLastLevelReachedOrLevelOne()
    {
        Engine.LoadScene("Start");
        Engine.Frames(2);
        Assert.Equal("Tap to start", Get<TextMesh>("start_game_text").text);
        Animator start = AnimatorOf("start_game");
        Run("click start_game");
        Assert.Contains("Pressed", start.triggers);
        Assert.Equal("Level", Application.loadedLevelName);
        Assert.Equal("Level 1", MadLevel.currentLevelName);

        PlayerPrefs.SetString("last_level", "Level 3");
        Engine.LoadScene("Start");
        Engine.Frames(2);
        Run("click start_game");
        Assert.Equal("Level 3", MadLevel.currentLevelName);
    }

    /// <summary>
    /// The output is cleared before the level opens, so the "[sound]" check covers only the move
    /// made with the sound off. The AudioSource stub prints only when the volume is above 0.
    /// Toggling again inside the level sets on_sound back to 1 and every volume back to 1.
    /// </summary>
    [Fact]
    public void SoundIsToggledFromTheMenuAndFromALevel()
    {
        Engine.LoadScene("Start");
        Engine.Frames(2);
        Press("start_game", "MainMenu", "toggleSound");
        Assert.Equal(0, PlayerPrefs.GetInt("on_sound", 1));
        Assert.Equal("sound_off", SpriteOf("sound_button"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => Assert.Equal(0f, a.volume));

        output.GetStringBuilder().Clear();
        Open("Level 1");
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => Assert.Equal(0f, a.volume));
        Key("left");
        Assert.DoesNotContain("[sound]", output.ToString());
        Press("_GM", "GmController", "toggleSound");
        Assert.Equal(1, PlayerPrefs.GetInt("on_sound", 1));
        Assert.Equal("sound_on", SpriteOf("soundButton"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => Assert.Equal(1f, a.volume));
    }

    /// <summary>
    /// The key is set before one frame is run, so the menu's update sees it pressed in that frame.
    /// </summary>
    [Fact]
    public void EscapeOnTheMenuQuits()
    {
        Engine.LoadScene("Start");
        Engine.Frames(2);
        Input.SetKeyDown(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Engine.quitRequested);
    }

    /// <summary>
    /// Two star flags on Level 1 and one on Level 2 give the acquired count of 3.
    /// </summary>
    [Fact]
    public void GroupsScreenShowsTextsAndStarsAndGoesBack()
    {
        MadLevelProfile.SetLevelBoolean("Level 1", "star_1", true);
        MadLevelProfile.SetLevelBoolean("Level 1", "star_2", true);
        MadLevelProfile.SetLevelBoolean("Level 2", "star_1", true);
        Engine.LoadScene("GroupsLevel");
        Engine.Frames(2);
        Assert.Equal("Location 1", GameObject.Find("Location 1").transform.FindChild("new_text_property").GetComponent<MadText>().text);
        Assert.Equal("Coming soon", GameObject.Find("coming_soon").transform.FindChild("new_text_property").GetComponent<MadText>().text);
        Assert.Equal("3", TextOf("acquired_stars"));
        Assert.Equal("15", TextOf("available_stars"));
        Press("ScreenControllers", "ScreenControllers", "loadScreenByName", "Location 1");
        Assert.Equal("Location 1", Application.loadedLevelName);
        Key("escape");
        Assert.Equal("GroupsLevel", Application.loadedLevelName);
    }

    /// <summary>
    /// Board trace: reds at (0,3) and (1,0), wall at (0,0), blue at (2,0). Left moves nothing,
    /// because the top red is at the edge and the wall blocks the bottom red, so the count stays 0.
    /// The first right moves the top red to (1,3) and pushes the blue to (3,0). The second right
    /// moves only the top red, because the blue is now at the edge. The two swipes make moves 3 and
    /// 4; after the fourth the reds are one figure, the alarm is on and the merge sound has played.
    /// </summary>
    [Fact]
    public void MovesPushBlockMergeAndCount()
    {
        Open("Level 2");
        Board("r...",
              "....",
              "....",
              "#rb.");
        Key("left");
        Assert.Equal("0", TextOf("movesTextBox"));
        Key("right");
        Assert.Equal(".r..\n....\n....\n#.rb", Program.Board());
        Assert.Equal("1", TextOf("movesTextBox"));
        Key("right");
        Assert.Equal("..r.\n....\n....\n#.rb", Program.Board());
        Program.Swipe(0, -100, 3);
        Assert.Equal("3", TextOf("movesTextBox"));
        Assert.Equal("star_checked", SpriteOf("s2"));
        Assert.Equal("star_unchecked", SpriteOf("s3"));
        Assert.False(AnimatorOf("movesBg").GetBool("alarm"));
        Assert.DoesNotContain("[sound] merge", output.ToString());
        Program.Swipe(0, -100, 3);
        Assert.True(AnimatorOf("movesBg").GetBool("alarm"));
        Assert.Contains("[sound] merge", output.ToString());
        Assert.Single(GameObject.FindGameObjectsWithTag("figure"), f => f.GetComponent<FigureController>().type == Types.red);
    }

    /// <summary>
    /// star_3 was set before the win and stays set, although this two-move win earns only two stars
    /// (fs3 is unchecked). After Level 5 is won the panel still shows, but no winNextLevelButton
    /// object is found.
    /// </summary>
    [Fact]
    public void WinKeepsStarsMovesOnAndOpensTheNextLevel()
    {
        MadLevelProfile.SetLevelBoolean("Level 1", "star_3", true);
        Open("Level 1");
        Key("right");
        Key("right");
        Assert.True(MadLevelProfile.IsCompleted("Level 1"));
        Assert.True(MadLevelProfile.GetLevelBoolean("Level 1", "star_2"));
        Assert.True(MadLevelProfile.GetLevelBoolean("Level 1", "star_3"));
        Assert.Equal("Level 2", PlayerPrefs.GetString("last_level"));
        Assert.True(CanvasOn("NextLevelPanel"));
        Assert.Equal(new[] { "star_win", "star_win", "star_unchecked" }, new[] { "fs1", "fs2", "fs3" }.Select(SpriteOf));
        Assert.Equal(new[] { "5", "3", "1" }, new[] { "starHolder1", "starHolder2", "starHolder3" }.Select(h => GameObject.Find(h).GetComponentInChildren<Text>().text));
        Assert.Equal("2", TextOf("fMovesTextBox"));
        Press("DisplayController", "DisplayController", "loadNextLevel");
        Assert.Equal("Level 2", MadLevel.currentLevelName);

        Open("Level 5");
        Key("left");
        Key("left");
        Assert.True(CanvasOn("NextLevelPanel"));
        Assert.Null(GameObject.Find("winNextLevelButton"));
    }

    /// <summary>
    /// Six alternating moves leave the level still running, and the seventh shows the lose sign.
    /// The skip button appears only on the second restart; the count behind it is the static
    /// loseSequence, which the base constructor sets to 0.
    /// </summary>
    [Fact]
    public void LosingShowsTheLoseDialogAndTwoRestartsShowTheSkipButton()
    {
        Open("Level 3");
        for (int i = 0; i < 6; i++) {
            Key(i % 2 == 0 ? "right" : "left");
        }
        Assert.False(Get<Text>("loseSign").enabled);
        Key("right");
        Assert.True(Get<Text>("loseSign").enabled);
        Assert.Equal("Out of moves!", TextOf("loseSign"));
        Assert.True(CanvasOn("NextLevelPanel"));
        Assert.False(Get<Button>("winNextLevelButton").enabled);
        Press("_GM", "GmController", "restartLevel");
        Assert.False(Get<Button>("ram_button").enabled);
        Press("_GM", "GmController", "restartLevel");
        Assert.True(Get<Button>("ram_button").enabled);
    }

    /// <summary>
    /// While paused, a key press is ignored and the move count stays 0. Escape switches the pause
    /// on and off, and the background command also pauses the game.
    /// </summary>
    [Fact]
    public void PauseAndResumeByButtonEscapeAndBackground()
    {
        Open("Level 2");
        Press("_GM", "GmController", "pauseGame");
        Assert.True(GmController.instance.pause);
        Assert.True(CanvasOn("pause_canvas"));
        Assert.False(CanvasOn("ui_canvas"));
        Key("down");
        Assert.Equal("0", TextOf("movesTextBox"));
        Press("_GM", "GmController", "resumeGame");
        Assert.False(GmController.instance.pause);
        Assert.False(CanvasOn("pause_canvas"));
        Assert.True(CanvasOn("ui_canvas"));
        Key("escape");
        Assert.True(GmController.instance.pause);
        Key("escape");
        Assert.False(GmController.instance.pause);
        Run("background");
        Assert.True(GmController.instance.pause);
        Press("_GM", "GmController", "openSelectLevelScene");
        Assert.Equal("Location 1", Application.loadedLevelName);
    }

    /// <summary>
    /// The skip shows an interstitial, marks Level 1 completed and skipped, and moves on to Level
    /// 2. The regex accepts 90 : 00 down to 89 : 50, so up to ten seconds of engine time may pass
    /// before the dialog opens again.
    /// </summary>
    [Fact]
    public void SkippingALevelCompletesItAndThenShowsTheTimer()
    {
        Open("Level 1");
        Press("_GM", "GmController", "showSkipLevelDialog");
        Assert.True(CanvasOn("SkipLevelPanel"));
        Assert.True(Get<Button>("skipLebelButton").enabled);
        Assert.False(Get<Text>("skipLevelTimer").enabled);
        Press("_GM", "GmController", "skipLevelOrShowInterstitial");
        Assert.Contains("[ad] interstitial shown", output.ToString());
        Assert.True(MadLevelProfile.IsCompleted("Level 1"));
        Assert.True(MadLevelProfile.GetLevelBoolean("Level 1", "skipped"));
        Assert.Equal("Level 2", MadLevel.currentLevelName);
        Press("_GM", "GmController", "showSkipLevelDialog");
        Assert.True(Get<Text>("skipLevelTimer").enabled);
        Assert.Matches("^(90 : 00|89 : 5\\d)$", TextOf("skipLevelTimer"));
        Assert.False(Get<Button>("skipLebelButton").enabled);
    }

    /// <summary>
    /// After two completed levels no rate panel shows; after three it shows. A rating of 4 checks
    /// the first four stars, and sending it stores USER_RATE and prints the store URL.
    /// </summary>
    [Fact]
    public void RateDialogShowsAfterThreeLevelsAndStoresTheRating()
    {
        Complete(1, 2);
        Open("Level 3");
        Assert.False(CanvasOn("RateGamePanel"));
        Complete(3);
        Open("Level 4");
        Assert.True(CanvasOn("RateGamePanel"));
        Assert.False(Get<Button>("rateConfirmlButton").enabled);
        Press("DisplayController", "DisplayController", "rateGame", "4");
        Assert.True(Get<Button>("rateConfirmlButton").enabled);
        Assert.Equal(new[] { "star_checked", "star_checked", "star_checked", "star_checked", "star_unchecked" }, Enumerable.Range(1, 5).Select(i => SpriteOf("rateStar" + i)));
        Press("_GM", "GmController", "sendRateGameRequest");
        Assert.Equal(4, PlayerPrefs.GetInt("USER_RATE"));
        Assert.False(CanvasOn("RateGamePanel"));
        Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=", output.ToString());
    }

    /// <summary>
    /// The present panel shows once four levels are completed and a rating is already stored. The
    /// gift places the duck at y 3 and stores LAST_PRESENT_TIME, so after a restart the panel is
    /// not offered again, while the duck stays.
    /// </summary>
    [Fact]
    public void GiftIsOfferedOnceADayAndTheShareOpensTheDuck()
    {
        Complete(1, 2, 3, 4);
        PlayerPrefs.SetInt("USER_RATE", 5);
        Open("Level 5");
        Assert.True(CanvasOn("PresentPanel"));
        Press("GiftController", "GiftController", "giveMeGift");
        Assert.False(CanvasOn("PresentPanel"));
        Assert.True(CanvasOn("PresentResultPanel"));
        Assert.Equal("You have got a duck! Look for it on the water.", TextOf("presentResultText"));
        GameObject duck = GameObject.Find("duck_present");
        Assert.NotNull(duck);
        Assert.Equal(3f, duck.transform.position.y, 2);
        Assert.NotEqual("0", PlayerPrefs.GetString("LAST_PRESENT_TIME", "0"));
        Press("_GM", "GmController", "restartLevel");
        Assert.False(CanvasOn("PresentPanel"));
        Assert.NotNull(GameObject.Find("duck_present"));
    }

    /// <summary>Walking from end to end of the row, it turns back at each dead end.</summary>
    [Fact]
    public void DuckWalksOnTheWaterAndTalks()
    {
        Complete(1, 2, 3, 4);
        PlayerPrefs.SetInt("USER_RATE", 5);
        // DateTime ticks are 100 ns each, so dividing by 10,000,000 gives seconds; the gift time
        // is stored as now, and openDuck runs before the level opens.
        PlayerPrefs.SetString("LAST_PRESENT_TIME", (DateTime.Now.Ticks / 10000000).ToString());
        new PresentManager().openDuck();
        Open("Level 5");
        GameObject duck = GameObject.Find("duck_present");
        var seen = new System.Collections.Generic.HashSet<float>();
        // 75 samples, one per second of engine time; each rounded x goes into a set, so only the
        // distinct positions the duck reaches are kept.
        for (int i = 0; i < 75; i++) {
            Engine.Wait(1f);
            Assert.Equal(3f, duck.transform.position.y, 2);
            seen.Add((float)Math.Round(duck.transform.position.x));
        }
        Assert.Equal(new[] { 1f, 2f, 3f }, seen.OrderBy(x => x));
        Assert.Contains("[sound] quack", output.ToString());
        Run("click duck_present");
        DuckCommentController comment = UnityEngine.Object.FindObjectsOfType<DuckCommentController>().Last();
        Assert.Contains(comment.GetComponent<Text>().text, new[] { "Hey, that tickles!", "Quack quack!" });
        Assert.Equal("ui_canvas", comment.transform.parent.name);
        Engine.Wait(8f);
        // Compared with == and not with Assert.Null: a destroyed Unity object equals null under
        // the Object == operator, while the reference itself stays set.
        Assert.True(comment == null);
    }

    /// <summary>
    /// Once the first move is made, the hand's Left flag is cleared, Exit is triggered and its
    /// sprite is hidden; on Level 2 the animator is disabled from the start.
    /// </summary>
    [Fact]
    public void HelpHandShowsOnLevelOneUntilTheFirstMove()
    {
        Open("Level 1");
        Animator hand = AnimatorOf("handPointer");
        Assert.True(hand.enabled);
        Assert.True(hand.GetBool("Left"));
        Key("right");
        Assert.False(hand.GetBool("Left"));
        Assert.Contains("Exit", hand.triggers);
        Assert.False(GameObject.Find("hand").GetComponent<SpriteRenderer>().enabled);
        Open("Level 2");
        Assert.False(AnimatorOf("handPointer").enabled);
    }

    /// <summary>Trying Left first, it finds a three-move solution before the shortest one.</summary>
    [Fact]
    public void AiFindsTheShortestSolution()
    {
        // Registers the scenes with true instead of the base constructor's false; this test
        // expects ai_canvas to show.
        Scenes.Register(true);
        Open("Level 3");
        var shown = new System.Collections.Generic.List<string>();
        // 60 samples 0.5 s apart (30 s of engine time) catch the three-move result shown for a
        // while before the final two-move one.
        for (int i = 0; i < 60; i++) {
            Engine.Wait(0.5f);
            shown.Add(TextOf("ai_result"));
        }
        Assert.Contains(shown, t => t.EndsWith("resolved 3 m\nLeft\nUp\nLeft"));
        Assert.EndsWith("Resolved in 2 m\nUp\nLeft", TextOf("ai_result"));
        Assert.True(CanvasOn("ai_canvas"));
    }

    [Fact]
    public void SaveWritesTheNextFreeLevelFileAndLoadGivesTheLayoutBack()
    {
        Open("Level 3");
        Key("up");
        string layout = Program.Board();
        string name = Program.Save();
        // The finally block deletes the saved file, so the next run again finds Level_6.xml free
        // and the level list stays as it was.
        try {
            Assert.Equal("Level_6.xml", name);
            Key("down");
            Assert.NotEqual(layout, Program.Board());
            Run("load Level_6");
            Assert.Equal(layout, Program.Board());
        } finally {
            File.Delete(Path.Combine(LevelBuilderGenerator.levelsPath, name));
        }
    }

    [Fact]
    public void ShareSendsTheLocalizedTextWithTheStoreLink()
    {
        Open("Level 1");
        Press("ShareController", "ShareController", "shareGame");
        Assert.Contains("| Can you join all the jellies? http://play.google.com/store/apps/details?id=com.example.jellypuzzle", output.ToString());
    }

    [Fact]
    public void BannerShowsOnPauseAndEndAndInterstitialWaitsForItsGracePeriod()
    {
        Open("Level 1");
        Press("_GM", "GmController", "pauseGame");
        // The first "[ad]" line in the output must be the banner shown at the top on pause.
        Assert.EndsWith("[ad] banner shown at Top", output.ToString().Split('\n').First(l => l.StartsWith("[ad]")).Trim());
        Press("_GM", "GmController", "resumeGame");
        Assert.Contains("[ad] banner hidden", output.ToString());
        Key("left");
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("[ad] banner shown")));
        // Reads the private static interstitial field on each call, so the test can check that the
        // ad preloaded before the level change is the same one afterwards.
        Func<object> heldAd = () => typeof(InterstitialAdPlugin).GetField("interstitial", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        object preloaded = heldAd();
        Press("DisplayController", "DisplayController", "loadNextLevel");
        Assert.DoesNotContain("[ad] interstitial shown", output.ToString());
        Assert.Equal("Level 2", MadLevel.currentLevelName);
        Assert.NotNull(preloaded);
        Assert.Same(preloaded, heldAd());
        // Once 90 seconds of engine time have passed since the start, when the base constructor
        // set nextTimeToShowInterstitial to 0, a restart shows the held interstitial.
        Engine.Wait(90f);
        Press("_GM", "GmController", "restartLevel");
        Assert.Contains("[ad] interstitial shown", output.ToString());
    }

    [Fact]
    public void LoadingScreenShowsItsTextAndProgress()
    {
        MadLevel.LoadLevelByName("Level 1");
        Engine.Frames(2);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal("Loading...", Get<MadText>("text").text);
        Engine.Frames(10);
        float fill = Get<MadSprite>("bar").fillValue;
        // The precision 2 compares the bar fill and the loading progress rounded to two decimals;
        // the range check shows the load is partway done after 12 frames.
        Assert.Equal(UnityEngine.Object.FindObjectOfType<MadLevelLoadingScreen>().progress, fill, 2);
        Assert.InRange(fill, 0.1f, 0.9f);
        Engine.Wait(1f);
        Assert.Equal("Level", Application.loadedLevelName);
    }

    [Fact]
    public void LocalizedTextFollowsTheLanguage()
    {
        // The path is relative to the output folder that the base constructor made current, which
        // is where Resources.Load looks for Localization files.
        string german = Path.Combine("Assets", "Resources", "Localization", "de.txt");
        File.WriteAllText(german, "location=Ort 1\n");
        try {
            Engine.LoadScene("Start");
            GameObject label = new GameObject("label");
            label.AddComponent<LocalizedText>().localizedKey = "location";
            Engine.Frame();
            Assert.Equal("Location 1", label.GetComponent<Text>().text);
            LanguageManager.Instance.ChangeLanguage("de");
            Assert.Equal("Ort 1", label.GetComponent<Text>().text);
            // An unknown language code leaves the text from the last language in place.
            LanguageManager.Instance.ChangeLanguage("xx");
            Assert.Equal("Ort 1", label.GetComponent<Text>().text);
        } finally {
            // LanguageManager.Instance outlives this test, so English is set back and the German
            // file removed even when an assertion fails.
            LanguageManager.Instance.ChangeLanguage("en");
            File.Delete(german);
        }
    }

    [Fact]
    public void InternetCheckerReportsThePingToThisMachine()
    {
        Open("Level 1");
        // Five seconds of engine time lets the checker run its check once; setting
        // UNITY_REACHABILITY to "none" makes the next check report no connection.
        Engine.Wait(5f);
        Assert.True(InternetChecker.internelAvaliable);
        Assert.Contains("Internet is avaliable now", output.ToString());
        Environment.SetEnvironmentVariable("UNITY_REACHABILITY", "none");
        Engine.Wait(5f);
        Assert.False(InternetChecker.internelAvaliable);
        Assert.Contains("Internet isn't avaliable now", output.ToString());
    }

    [Fact]
    public void DecorationsAnimateAndFallOffAndTheFrameRateShows()
    {
        Engine.LoadScene("Start");
        Engine.Wait(17f);
        Assert.Contains("move", AnimatorOf("cloud").triggers);
        Assert.False(Get<CloudController>("cloud").enabled);
        // The base constructor set -1, so 30 here was set by the Start scene.
        Assert.Equal(30, Application.targetFrameRate);

        Open("Level 2");
        Engine.Wait(7f);
        Assert.NotEmpty(AnimatorOf("eyes").triggers);
        Assert.NotEmpty(AnimatorOf("moustache").triggers);
        Assert.StartsWith("FPS : ", TextOf("MetricsText"));
        // Substring(6) skips the six characters of "FPS : " and leaves only the number.
        Assert.InRange(int.Parse(TextOf("MetricsText").Substring(6)), 29, 30);
        Key("down");
        Key("down");
        Assert.Single(GameObject.FindGameObjectsWithTag("figure"), f => f.GetComponent<FigureController>().type == Types.red);
        MovableBlockController[] blocks = GameObject.FindGameObjectsWithTag("figure").First(f => f.GetComponent<FigureController>().type == Types.red).GetComponentsInChildren<MovableBlockController>();
        // Ordering the merged figure's blocks by y gives the lowest and highest block; after the
        // merge the moustache is only on the lower one and the hat only on the upper one.
        MovableBlockController lower = blocks.OrderBy(b => b.transform.position.y).First(), upper = blocks.OrderBy(b => b.transform.position.y).Last();
        Assert.Null(lower.GetComponentInChildren<HatController>());
        Assert.NotNull(lower.GetComponentInChildren<MoustacheController>());
        Assert.Null(upper.GetComponentInChildren<MoustacheController>());
        Assert.NotNull(upper.GetComponentInChildren<HatController>());
    }
}
