using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one world for the whole run, so the tests play one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the start's level scene through the frame loop in fixed steps, a job a test.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Belongs to the level loaded in the constructor; after Level.Load or a restart Level.manager
    /// is a different object, so those tests read Level.manager instead.
    /// </summary>
    private UIManager manager;

    public LevelTests()
    {
        // With the tutorial on and rod 0 at full health, a test that changes nothing starts in the
        // tutorial with no repair popup.
        PlayerPrefs.SetInt("tutorial", 1);
        PlayerPrefs.SetInt("activeRod", 0);
        PlayerPrefs.SetInt("rodHealth0", 100);
        Level.Load();
        manager = Level.manager;
    }

    private static void Play(float seconds)
    {
        // The condition is never true, so this always plays the whole frame count, e.g. 1 s is 60
        // frames.
        PlayUntil(() => false, seconds);
    }

    private static bool PlayUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each frame, so play stops at the first frame it holds;
        // the budget is seconds * 60 frames, e.g. 1.5 s gives 90.
        for (int frame = 0; frame < seconds * 60f && !done(); frame++)
        {
            Engine.Frame(1f / 60f);
        }
        // Checked once more so callers can assert the condition was met rather than the budget
        // running out.
        return done();
    }

    private static void Press(string line)
    {
        // The press must be accepted, and one frame is played so its effects show before the next
        // check.
        Assert.True(Level.Press(line));
        Engine.Frame(1f / 60f);
    }

    private static bool Shown(string screen)
    {
        // Takes the text after " shown=" and splits it on commas, so a screen matches only by its
        // whole name, such as "gameOverPanel/gameOverTwo" for a child panel.
        return Level.Status().Split(" shown=")[1].Split(',').Contains(screen);
    }

    private float Distance()
    {
        return Vector3.Distance(manager.activeFish().transform.position, manager.boatPos.transform.position);
    }

    // Casts, waits out the blink, then the first click and the 25 s to the bite.
    private void Strike()
    {
        Play(0.1f);
        Press("cast");
        Play(15f);
        Press("reel down");
        Press("reel up");
        // Up to 26 s (1560 frames) for the bite.
        Assert.True(PlayUntil(() => manager.strikeSequenceBool, 26f));
    }

    [Fact]
    public void LevelStartShowsTheActiveRodAndAWornOutOneAsksForRepair()
    {
        // Rod 1 at 40 health is expected on show after one second: text "40" and fill 0.4,
        // compared to three decimals.
        PlayerPrefs.SetInt("activeRod", 1);
        PlayerPrefs.SetInt("rodHealth1", 40);
        Play(1f);
        Assert.Equal("40", manager.rodHealthText.text);
        Assert.Equal(0.4f, manager.rodHealthSlider.fillAmount, 3);
        Assert.Same(manager.rodMats[1], manager.fishRod.GetComponent<Renderer>().material);
        Assert.False(Shown("repairRodPopUp"));

        // A health of 0 is only picked up by a new load; the repair popup then stops time and
        // hides the pause button.
        PlayerPrefs.SetInt("rodHealth1", 0);
        Level.Load();
        Play(1f);
        Assert.True(Shown("repairRodPopUp"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Level.manager.pauseBtn.activeSelf);

        Press("shop");
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(-8f, "perfect")]
    [InlineData(-12f, "full")]
    [InlineData(10f, "half")]
    [InlineData(30f, "none")]
    [InlineData(-40f, "none")]
    public void TheNeedleAngleWhenCastScoresIt(float angle, string score)
    {
        Play(0.1f);
        manager.slider.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        Press("cast");
        // The spaces on both sides make the score match as a whole word.
        Assert.Contains(" score=" + score + " ", Level.Status());
    }

    [Fact]
    public void TheCastSwingSlowsTimeThenFastForwardsTheLineUntilTheSpawnerCorrectsIt()
    {
        Play(0.1f);
        Press("cast");
        // Time is 0.6 right after the cast, then must reach 3 within 3 s with the ropes swapped,
        // then return to 1 within 1.5 s.
        Assert.Equal(0.6f, Time.timeScale);
        Assert.True(PlayUntil(() => Time.timeScale == 3f, 3f));
        Assert.False(Level.rod.tempRope.activeSelf);
        Assert.True(Level.rod.originalRope.activeSelf);
        Assert.True(PlayUntil(() => Time.timeScale == 1f, 1.5f));
    }

    // The second fish is inside a wrapper: both ways UIManager finds the hooked fish are played.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AfterTheBiteHoldingTheReelTightensTheLineAndBringsTheFishCloser(int fish)
    {
        // Leaving one fish in the array makes it the one that bites.
        manager.fishes = new[] { manager.fishes[fish] };
        Strike();
        float distance = Distance();
        float tension = manager.progressBar.fillAmount;
        Press("reel down");
        Play(1f);
        Assert.True(manager.progressBar.fillAmount > tension);
        Assert.True(Distance() < distance);

        tension = manager.progressBar.fillAmount;
        Press("reel up");
        Play(1f);
        Assert.True(manager.progressBar.fillAmount < tension);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AFishReeledToTheBoatEndsInTheVictoryView(int fish)
    {
        manager.fishes = new[] { manager.fishes[fish] };
        Strike();
        // Each round holds the reel until the fish is within 5 units or 3 s pass, then releases
        // for 4.5 s to let the tension fall; at most 12 rounds.
        for (int round = 0; round < 12 && Distance() >= 5f; round++)
        {
            Press("reel down");
            PlayUntil(() => Distance() < 5f, 3f);
            Press("reel up");
            Play(4.5f);
        }
        // The victory view is cameraDof becoming active; rod health drops from 100 to 90 and the
        // tutorial is over.
        Assert.True(PlayUntil(() => manager.cameraDof.activeSelf, 15f));
        Assert.Equal(90, levelManager.instance.activeRodHealth);
        Assert.False(levelManager.instance.isTutorial());
    }

    [Fact]
    public void ATightLineLosesTheFishOutsideTheTutorialAndAVideoContinuesWithTheReelReleased()
    {
        PlayerPrefs.SetInt("tutorial", 0);
        Strike();
        Press("reel down");
        // Time stops within 8 s when the held line loses the fish.
        Assert.True(PlayUntil(() => Time.timeScale == 0f, 8f));
        Assert.True(Shown("gameOverPanel"));
        Assert.Equal(90, levelManager.instance.activeRodHealth);

        Press("video 1");
        Assert.Equal(1f, Time.timeScale);
        Play(1f);
        Assert.False(Shown("gameOverPanel"));
        // After the continue the tension is expected between 0.4 and 0.5.
        Assert.InRange(manager.progressBar.fillAmount, 0.4f, 0.5f);
    }

    [Fact]
    public void ATightLineInTheTutorialOpensHelpAndASecondPressClosesIt()
    {
        // The constructor left the tutorial on, so the tight line opens help rather than the
        // game-over panel.
        Strike();
        Press("reel down");
        Assert.True(PlayUntil(() => Time.timeScale == 0f, 8f));
        Assert.True(Shown("helpPopUp"));
        Assert.False(Shown("gameOverPanel"));

        Press("help");
        Play(2f);
        Assert.False(Shown("helpPopUp"));
        Assert.Equal(1f, Time.timeScale);
    }

    // UIManager times the slack line on the wall clock: 2.2 s of it, at 50 frames a second.
    private static void PlayOnTheWallClock()
    {
        // About 110 frames at 20 ms each; every frame still steps 1/60 s of game time, so game
        // time and wall time differ.
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < 2200)
        {
            Engine.Frame(1f / 60f);
            Thread.Sleep(20);
        }
    }

    [Fact]
    public void ASlackLineLosesTheFishOutsideTheTutorialOnlyAndAVideoPutsItBack()
    {
        PlayerPrefs.SetInt("tutorial", 0);
        Strike();
        // A fill at or below 0.05 is the slack line.
        Assert.True(PlayUntil(() => manager.progressBar.fillAmount <= 0.05f, 8f));
        Press("pause");
        Play(1f);
        PlayOnTheWallClock();
        // The wall-clock run happened while paused, so the fish is not lost.
        Assert.True(manager.fishingRod.activeSelf);

        // The tutorial is on across the resume, so the slack line again loses nothing.
        PlayerPrefs.SetInt("tutorial", 1);
        Press("resume");
        PlayOnTheWallClock();
        Assert.True(manager.fishingRod.activeSelf);

        PlayerPrefs.SetInt("tutorial", 0);
        // With the tutorial off the slack line loses the fish within 10 s, hides the rod and the
        // fish swims off.
        Assert.True(PlayUntil(() => Time.timeScale == 0f, 10f));
        Assert.True(Shown("gameOverPanel/gameOverTwo"));
        Assert.False(manager.fishingRod.activeSelf);
        float swumOff = Distance();

        Press("video 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(manager.fishingRod.activeSelf);
        Assert.True(manager.activeFish().GetComponent<fishAI>().enabled);
        // The video brings the fish back more than 20 units closer than where it swam off to.
        Assert.True(Distance() < swumOff - 20f);
    }

    [Fact]
    public void AVideoRepairsAWornOutRodAndBringsTheControlsBack()
    {
        // A rod at 0 health opens the repair popup, and the video restores it to 10.
        PlayerPrefs.SetInt("rodHealth0", 0);
        Play(1f);
        Press("video 0");
        Play(1f);
        Assert.Equal("10", manager.rodHealthText.text);
        Assert.True(manager.pauseBtn.activeSelf && manager.reel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("repairRodPopUp"));
    }

    [Fact]
    public void PauseFreezesTimeBehindThePauseScreenAndResumeGoesOn()
    {
        Play(1f);
        Press("pause");
        // Pause and resume one frame apart must leave the game running.
        Press("resume");
        Play(1f);
        Assert.False(Shown("pauseScreen"));
        Assert.Equal(1f, Time.timeScale);

        Press("pause");
        Play(1f);
        Assert.True(Shown("pauseScreen"));
        Assert.Equal(0f, Time.timeScale);

        Press("resume");
        Play(1f);
        Assert.False(Shown("pauseScreen"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheLevelKeepingTheRodAndHomeAndShopLeaveIt()
    {
        // Restart keeps the single levelManager object, still found by name, and the rod health of
        // 70 shows in the new manager.
        PlayerPrefs.SetInt("rodHealth0", 70);
        Play(1f);
        levelManager kept = levelManager.instance;
        Press("restart");
        Assert.NotSame(manager, Level.manager);
        Assert.Same(kept, levelManager.instance);
        Assert.Same(kept.gameObject, GameObject.Find("levelManager"));
        Assert.Equal("70", Level.manager.rodHealthText.text);

        Press("shop");
        // The shop and home buttons leave the level, so no manager is left.
        Assert.Null(Level.manager);
        Assert.True(levelManager.instance.isShop);

        Level.Load();
        Play(1f);
        Press("pause");
        Play(1f);
        Press("home");
        Assert.Null(Level.manager);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheWelcomeMessageShowsAtStartAndClosingItTurnsMouseLookOn()
    {
        Play(0.1f);
        Assert.True(Shown("message"));
        Press("close");
        Assert.False(Shown("message"));
        Assert.True(manager.camera.GetComponent<FreeCamMouseLook>().active);
    }

    [Fact]
    public void RodWearStopsAtZero()
    {
        // Wear from 5 is floored at 0.
        PlayerPrefs.SetInt("rodHealth0", 5);
        Play(0.1f);
        levelManager.instance.degradeRodHealth();
        Assert.Equal(0, levelManager.instance.activeRodHealth);
    }
}
