/*
 * Exercises the event feature end to end: each test builds a game with Start.Game and key/value
 * pairs, presses named buttons, advances PlayerLoop.Run by seconds, then checks named objects'
 * text and visibility or the manager states.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalsaza.system.Spiner;
using UnityEngine;
using Xunit;

public class EventTests
{
    const string Ready = "آماده";

    /// <summary>
    /// With the Tutorial pair saved the event button is open, and its page's play button starts an
    /// event level.
    /// </summary>
    static Scene PlayEvent()
    {
        Scene scene = Start.Game(("Tutorial", "1"));
        Scene.Press("EventButton");
        Scene.Press("EventPlay");
        return scene;
    }

    [Fact]
    public void TheEventButtonWaitsForTheTutorialsEnd()
    {
        // With only a level pair saved the event button is hidden, and pressing Play moves the
        // tutorial manager to its end state.
        Start.Game(("Level", "3"));
        Assert.False(Start.Open("EventButton"));
        Scene.Press("Play");
        Assert.Equal(TutorialManager.State.end_Tutorial, TutorialManager.Instance.state);

        Start.Game(("Tutorial", "1"));
        Assert.Equal(Ready, Start.Text("EventButtonTimer"));
        Scene.Press("EventButton");
        Assert.True(Start.Open("EventPage"));
        Assert.Equal("5", Start.Text("EventReward/Count"));
    }

    [Fact]
    public void PlayStartsAnEventLevelAndTheWait()
    {
        Scene scene = PlayEvent();
        // The event level runs in its own GamePlay while the normal one is switched off, and the
        // wait begins as soon as play starts.
        Assert.Equal(GameManager.State.EvenBig, scene.game.state);
        Assert.True(scene.eventGamePlay.obj.activeInHierarchy);
        Assert.False(scene.gamePlay.gameObject.activeSelf);
        Assert.Equal(CustomEvent.State.Wait, scene.customEvent.state);
        Assert.False(scene.eventGamePlay.hud.powerUp_01.gameObject.activeSelf);
        Assert.False(scene.eventGamePlay.hud.powerUp_02.gameObject.activeSelf);
    }

    [Fact]
    public void WinningTheEventAddsTheWinRewardAndLosingTheLoseReward()
    {
        Scene scene = PlayEvent();
        scene.eventGamePlay.win();
        Assert.True(Start.Open("WinPanel"));
        Scene.Press("WinClaim");
        PlayerLoop.Run(1);
        Assert.Equal("5", Start.Text("Gems"));
        Assert.True(Start.Open("MainMenu"));

        scene = PlayEvent();
        // 62 seconds run the event level's clock out; the lose panel opens with no extra-chance
        // offer first, and its claim pays 3 coins.
        PlayerLoop.Run(62);
        Assert.True(Start.Open("LosePanel"));
        Scene.Press("LoseClaim");
        PlayerLoop.Run(1);
        Assert.Equal("3", Start.Text("Coins"));
        Assert.True(Start.Open("MainMenu"));
        Assert.False(scene.eventGamePlay.gameObject.activeSelf);
    }

    [Fact]
    public void TheWaitOutlastsARestartAndEndsAfterTheTimersSpan()
    {
        Scene scene = PlayEvent();
        // Leaving for the main menu doesn't end the wait: 60 seconds into a wait of about an hour,
        // the timer reads 00:59, or 00:58 with rounding.
        GameManager.SetState(GameManager.State.MainMenu);
        PlayerLoop.Run(60);
        Assert.Matches(@"^00:5[89]:\d\d$", Start.Text("EventButtonTimer"));

        // A scene rebuilt from the Data folder still finds the Wait state, so the wait outlasts
        // the old scene.
        scene = Scene.Build(Path.Combine(System.AppContext.BaseDirectory, "Data"));
        PlayerLoop.Run(1);
        Assert.Equal(CustomEvent.State.Wait, scene.customEvent.state);
        Assert.Matches(@"^00:5[89]:\d\d$", scene.customEvent.timer_Reset_txt.text);
        // 60 + 1 + 3540 = 3601 seconds have now passed, just over the hour, so the event is Free
        // again.
        PlayerLoop.Run(3540);
        Assert.Equal(CustomEvent.State.Free, scene.customEvent.state);
        Assert.Equal(Ready, Start.Text("EventButtonTimer"));
    }

    [Fact]
    public void BigEventPlaysItsLevelAndHoldsTheCallbacksUntilTheEventSetsItsOwn()
    {
        Scene scene = Start.Game();
        GameManager.SetState(GameManager.State.EvenBig);
        GamePlay play = scene.eventGamePlay;
        Assert.Equal("Against Time", play.nowLevel.name);
        PlayerLoop.Run(2);
        List<int>[] dealt = play.bottles.Select(b => b.stack.ToList()).ToArray();
        Scene.Tap(0);
        Scene.Tap(3);
        Scene.Press("Restart");
        Assert.Equal(dealt, play.bottles.Select(b => b.stack.ToList()));
        Scene.Press("Reset");
        Assert.NotEqual(dealt, play.bottles.Select(b => b.stack.ToList()));

        // The event's own callbacks aren't set in this test: lose only stops play, and win still
        // hides the level and opens a win panel with a reward of 10.
        play.lose();
        Assert.False(play.isplaying);
        play.win();
        Assert.False(play.gameObject.activeSelf);
        Assert.True(Start.Open("WinPanel"));
        Assert.Equal("10", Start.Text("WinReward/Count"));
        Assert.Equal("1", Start.Text("Energy"));
        GameManager.SetState(GameManager.State.EvenBig);
        GameManager.SetState(GameManager.State.MainMenu);
        Assert.False(play.gameObject.activeSelf);
    }

    [Fact]
    public void APackageShowsItsRewardUntilClaimed()
    {
        Start.Game(("Tutorial", "1"));
        Scene.Press("EventButton");
        Scene.Press("ResetPackage");
        Assert.Equal("5", Start.Text("PackageCount"));
        Assert.False(Start.Open("PackageDone"));
        Scene.Press("ClaimPackage");
        Assert.True(Start.Open("PackageDone"));
        Assert.False(Start.Open("PackageCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("EventPackage"));
    }
}
