/*
 * Checks GmController, LevelBuilderGenerator, XmlLevelBuilder and DisplayController against fixed
 * expectations, using helpers inherited from GameTest to open levels, lay out boards, press UI
 * handlers and read back text and PlayerPrefs. Some tests build a controller directly, while
 * others open a real level first so that GmController.instance exists. Tests that change shared
 * state, such as PlayerPrefs timestamps or an extra level file, set it right before the call that
 * reads it.
 */
using System;
using System.IO;
using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void StarThresholdsAreTwoMovesApartAndCoefficientsAreValidated()
    {
        // A bare controller is enough here, since thresholds and validation need no loaded level.
        GmController gm = new GameObject().AddComponent<GmController>();
        gm.bestMovesCount = 1;
        // With one best move, the thresholds are kept two moves apart (1, 3, 5), instead of
        // scaling 1 by the same ratios that give 10, 15, 20 below.
        Assert.Equal(new[] { 1, 3, 5 }, new[] { gm.threeStarsMovesCount, gm.twoStarsMovesCount, gm.oneStarMovesCount });
        gm.bestMovesCount = 10;
        Assert.Equal(new[] { 10, 15, 20 }, new[] { gm.threeStarsMovesCount, gm.twoStarsMovesCount, gm.oneStarMovesCount });
        // A freshly created controller with bestMovesCount 10 scores the full three stars.
        Assert.Equal(3, gm.calcStartsCount());
        // In order, each rejected call breaks one rule: a best count of 0, a three-star ratio
        // below 1, a two-star ratio not above three-star, and a one-star ratio not above two-star.
        Assert.Throws<Exception>(() => GmController.validateMovesCountparameters(0, 1f, 1.5f, 2f));
        Assert.Throws<Exception>(() => GmController.validateMovesCountparameters(1, 0.5f, 1.5f, 2f));
        Assert.Throws<Exception>(() => GmController.validateMovesCountparameters(1, 1f, 1f, 2f));
        Assert.Throws<Exception>(() => GmController.validateMovesCountparameters(1, 1f, 1.5f, 1.5f));
        // The last call passes because all four values are valid and strictly increasing, so no
        // assertion is needed.
        GmController.validateMovesCountparameters(1, 1f, 1.5f, 2f);
    }

    [Fact]
    public void WrongCoefficientsStopASaveBeforeTheOldFileIsTouched()
    {
        Open("Level 1");
        string file = Path.Combine(LevelBuilderGenerator.levelsPath, "Level_1.xml");
        string before = File.ReadAllText(file);
        // The ratios 1, 2 and 1.5 put two-star above one-star, so generateFile must throw. The
        // next assert checks that the file on disk is byte-for-byte unchanged, which means the
        // check happens before anything is written.
        Assert.Throws<Exception>(() => LevelBuilderGenerator.generateFile("Level_1.xml", new System.Collections.Generic.List<LevelBuilderGenerator.PrefabInfo>(), 1, 1f, 2f, 1.5f, GmController.instance.moveBounds));
        Assert.Equal(before, File.ReadAllText(file));
    }

    [Fact]
    public void GameEndsWhenEachColourIsOneFigureSkippingWaterAndThrowsWithNoColours()
    {
        Open("Level 1");
        // Each row is a board line. Here "~" is water and letters are coloured figures. One red
        // and one blue, each a single figure, counts as an ended game.
        Board("~...",
              "....",
              "r...",
              "b...");
        Assert.True(GmController.instance.checkIfGameEnded());
        // The two reds are separated, so red is still two figures and the game goes on.
        Board("~...",
              "....",
              "r.r.",
              "....");
        Assert.False(GmController.instance.checkIfGameEnded());
        // A board holding only water has no colours at all, and the call throws rather than
        // answering either way.
        Board("~...",
              "....",
              "....",
              "....");
        Assert.Throws<UnityException>(() => GmController.instance.checkIfGameEnded());
    }

    [Fact]
    public void LoseSequenceCountsOnlyRestartsOfTheSameUnfinishedLevel()
    {
        // A single restart on Level 3 is not enough to raise showRam.
        Open("Level 3");
        Press("_GM", "GmController", "restartLevel");
        Assert.False(GmController.instance.showRam);
        Open("Level 2");
        Press("_GM", "GmController", "restartLevel");
        Press("_GM", "GmController", "restartLevel");
        Assert.True(GmController.instance.showRam);
        // Completing Level 2 makes the next restart of it stop raising showRam.
        Complete(2);
        Press("_GM", "GmController", "restartLevel");
        Assert.False(GmController.instance.showRam);
        Open("Level 5");
        Press("_GM", "GmController", "restartLevel");
        Press("_GM", "GmController", "restartLevel");
        Assert.False(GmController.instance.showRam);
    }

    [Fact]
    public void TimeLeftToSkipCountsFromTheLastSkip()
    {
        Open("Level 1");
        // Ticks are 100 ns units, so dividing by ten million gives whole seconds, which is the
        // unit stored under lastSkip.
        long now = DateTime.Now.Ticks / 10000000;
        Assert.Equal(0, GmController.instance.timeLeftToLetSkipLevel);
        PlayerPrefs.SetString("lastSkip", (now - 1000).ToString());
        // A skip 1000 s ago leaves about 4400 s, which implies a 5400 s wait. The two-second range
        // absorbs clock movement between the two reads.
        Assert.InRange(GmController.instance.timeLeftToLetSkipLevel, 4398, 4400);
        PlayerPrefs.SetString("lastSkip", (now - 6000).ToString());
        // At 6000 s the wait has passed, so the time left is clamped to 0.
        Assert.Equal(0, GmController.instance.timeLeftToLetSkipLevel);
    }

    [Fact]
    public void SkipDialogWarnsWithoutInternet()
    {
        // The variable is set before Open so that the no-connection state is in place when the
        // level and its dialog start.
        Environment.SetEnvironmentVariable("UNITY_REACHABILITY", "none");
        Open("Level 1");
        Press("_GM", "GmController", "showSkipLevelDialog");
        Assert.True(Get<Text>("internetNotAvaliableWarn").enabled);
        Assert.Equal("Turn the internet on to skip this level", TextOf("internetNotAvaliableWarn"));
        Assert.False(Get<Button>("skipLebelButton").enabled);
    }

    [Fact]
    public void RateDialogWaitsThreeDaysAndStopsAfterAGoodRating()
    {
        Complete(1, 2, 3);
        // At 71 hours, one hour short of three days, the panel stays hidden. At 73 hours below, it
        // shows.
        PlayerPrefs.SetString("LAST_RATE_TIME", (DateTime.Now.Ticks / 10000000 - 71 * 3600).ToString());
        Open("Level 4");
        Assert.False(CanvasOn("RateGamePanel"));
        PlayerPrefs.SetString("LAST_RATE_TIME", (DateTime.Now.Ticks / 10000000 - 73 * 3600).ToString());
        Open("Level 4");
        Assert.True(CanvasOn("RateGamePanel"));
        // A rating of 3 must not lead to the store link, so the captured output is checked for the
        // absence of OpenURL.
        Press("DisplayController", "DisplayController", "rateGame", "3");
        Press("_GM", "GmController", "sendRateGameRequest");
        Assert.DoesNotContain("OpenURL", output.ToString());
        // The timestamp is reset to zero so that time alone would allow the panel. The stored
        // rating of 4 then has to be what keeps it hidden.
        PlayerPrefs.SetString("LAST_RATE_TIME", "0");
        PlayerPrefs.SetInt("USER_RATE", 4);
        Open("Level 4");
        Assert.False(CanvasOn("RateGamePanel"));
    }

    [Fact]
    public void SwipesShorterThanTheThresholdTooSlowOrAlongAnAxisAreRecognized()
    {
        Open("Level 2");
        // A 10-pixel swipe is below the threshold, so the move counter stays at 0.
        Program.Swipe(10, 0, 3);
        Assert.Equal("0", TextOf("movesTextBox"));
        Input.SetTouches(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Began });
        Engine.Frame();
        // The touch is held still for 160 frames before moving 100 pixels, so the swipe is
        // rejected as too slow.
        for (int i = 0; i < 160; i++) {
            Input.SetTouches(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Stationary });
            Engine.Frame();
        }
        Input.SetTouches(new Touch { position = new Vector2(200, 100), phase = TouchPhase.Moved });
        Engine.Frame();
        Assert.Equal("0", TextOf("movesTextBox"));
        // A diagonal drag of 30 by −40 is still taken as a move, and the board string below shows
        // where the figures ended up.
        Program.Swipe(30, -40, 3);
        Assert.Equal("....\nr...\n....\nr..b", Program.Board());
        // Two recognised swipes in total raise the counter from 0 to 2.
        Program.Swipe(-40, 40, 2);
        Assert.Equal("2", TextOf("movesTextBox"));
    }

    [Fact]
    public void WaterBlocksTakeTheSpriteOfTheirNeighbours()
    {
        Open("Level 5");
        // Sorting by x lets the expected sprite names read left to right across the three water
        // blocks.
        UnmovebleBlockController[] water = UnityEngine.Object.FindObjectsOfType<UnmovebleBlockController>().OrderBy(b => b.transform.position.x).ToArray();
        Assert.Equal(new[] { "lConnectedSprite", "lrConnectedSprite", "rConnectedSprite" }, water.Select(b => b.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(water, b => Assert.False(b.transform.FindChild("hole").GetComponent<SpriteRenderer>().enabled));
    }

    [Fact]
    public void JellyBlocksTakeTheSpriteOfTheirNeighbours()
    {
        Open("Level 1");
        Board("....",
              "rr..",
              "rr..",
              "g...");
        // The lower-left block of the 2×2 red square sits at (0, 1). Its pieces pick sprites
        // according to which neighbours are red.
        MovableBlockController lowerLeft = UnityEngine.Object.FindObjectsOfType<MovableBlockController>()
            .First(b => b.transform.position.x == 0 && b.transform.position.y == 1);
        Func<string, SpriteRenderer> piece = n => Utils.searchByName(lowerLeft.transform, n).GetComponent<SpriteRenderer>();
        Assert.Equal("connectedToTopSpriteBg", piece("b1").sprite.name);
        Assert.Equal("connectedToRightSpriteFg", piece("f3").sprite.name);
        Assert.Equal("connectedToAllSpriteFg", piece("f5").sprite.name);
        Assert.False(piece("b4").enabled);
        // The lone green figure on row 0 keeps the plain jelly background, and its connector piece
        // is disabled.
        MovableBlockController single = UnityEngine.Object.FindObjectsOfType<MovableBlockController>().First(b => b.transform.position.y == 0);
        Assert.Equal("jelly_bg", Utils.searchByName(single.transform, "b1").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Utils.searchByName(single.transform, "f3").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void LevelFilesAreListedShortestFirstAndTheFirstFreeNameIsTaken()
    {
        // Level_10 is added so that the ordering and gap-finding can be checked. The finally block
        // removes it so that other tests see the usual five files.
        string extra = Path.Combine(LevelBuilderGenerator.levelsPath, "Level_10.xml");
        File.WriteAllText(extra, "");
        try {
            // Ordering is shortest name first, so Level_10 comes after Level_5 rather than before
            // Level_2, as plain text sorting would place it.
            Assert.Equal(new[] { "Level_1.xml", "Level_2.xml", "Level_3.xml", "Level_4.xml", "Level_5.xml", "Level_10.xml" }, LevelBuilderGenerator.getFiles());
            // The first unused number is 6, even though 10 is taken.
            Assert.Equal("Level_6.xml", LevelBuilderGenerator.getFreeFilelName());
        } finally {
            File.Delete(extra);
        }
        // The Resources prefix and .prefab extension are stripped, and a path already in short
        // form is returned unchanged.
        Assert.Equal("blocks/water", LevelBuilderGenerator.normalizePrefabPath("Assets/Resources/blocks/water.prefab"));
        Assert.Equal("figures/red", LevelBuilderGenerator.normalizePrefabPath("figures/red"));
    }

    [Fact]
    public void AMissingLevelFileIsReported()
    {
        SystemException error = Assert.Throws<SystemException>(() => new XmlLevelBuilder("Level_99"));
        Assert.Equal("File 'savedLevels/Level_99' not found", error.Message);
    }

    [Fact]
    public void NumberEndingsFollowTheLastDigitsOfTheNumber()
    {
        string[] endings = { "one", "few", "many" };
        // Endings follow the last digits: 21 and 101 take "one", 23 takes "few", and 12 is a teen
        // so it takes "many" despite ending in 2. The values 5 and −3 also take "many".
        Assert.Equal(new[] { "one", "few", "many", "many", "many", "one" }, new[] { 21, 23, 12, 5, -3, 101 }.Select(n => DisplayController.getNumEnding(n, endings)));
    }
}
