/*
 * Plays the bottle-sorting levels through Start and Scene: a level comes from a saved level pair
 * or a Start.Saved JSON layout, Scene.Tap picks bottles by index, and PlayerLoop.Run advances
 * seconds before stacks, timers, HUD objects and log lines are checked. A stack lists colours
 * bottom first, so its last element is the top, and the 'countFree' empty bottles follow the
 * listed ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Copies each stack into a new list, so the snapshot stays as dealt while later pours change
    /// the bottles; Assert.Equal then compares it element by element.
    /// </summary>
    static List<int>[] Layout(GamePlay _play) => _play.bottles.Select(b => b.stack.ToList()).ToArray();

    /// <summary>Taps each pair of bottles, from and to, and runs a second after each pour.</summary>
    static void Pour(params (int, int)[] _pours)
    {
        foreach ((int from, int to) in _pours)
        {
            Scene.Tap(from);
            Scene.Tap(to);
            PlayerLoop.Run(1);
        }
    }

    [Fact]
    public void FirstLevelIsWonByPouringTheSingleLayerOntoTheThree()
    {
        Scene scene = Start.Game();
        Assert.True(Start.Open("MainMenu"));
        Scene.Press("Play");
        PlayerLoop.Run(2);
        Assert.Equal(new[] { 1, 3 }, scene.gamePlay.bottles.Select(b => b.stack.Count));

        // Bottle 0 holds one layer and bottle 1 three, so this pour fills bottle 1 to four of
        // colour 0, and nine more seconds bring up the win panel.
        Pour((0, 1));
        PlayerLoop.Run(9);

        Assert.Equal(new[] { 0, 0, 0, 0 }, scene.gamePlay.bottles[1].stack);
        Assert.True(Start.Open("WinPanel"));
        Scene.Press("WinClaim");
        Assert.Equal("10", Start.Text("Coins"));
        Assert.Equal("1", Start.Text("Energy"));
        Scene.Press("Play");
        Assert.Equal("Two Colours", scene.gamePlay.nowLevel.name);
    }

    [Fact]
    public void StarterLevelsPlayOnceThenTheLevelsRepeat()
    {
        Scene scene = Start.Game();
        // Setting indexLevel directly and asking LastLevel maps 0, 2, 3, 5 and 6 to names; 6 comes
        // back to Targets, the level at 3, while Tutorial at 0 isn't seen again.
        string[] names = new[] { 0, 2, 3, 5, 6 }.Select(i =>
        {
            scene.levelManager.indexLevel = i;
            return scene.levelManager.LastLevel().name;
        }).ToArray();
        Assert.Equal(new[] { "Tutorial", "Three Colours", "Targets", "Hidden", "Targets" }, names);
    }

    [Fact]
    public void PlayDealsANewLayoutThenResumesItFromTheMainMenu()
    {
        Scene scene = Start.Game(("Level", "1"));
        Scene.Press("Play");
        List<int>[] dealt = Layout(scene.gamePlay);
        Assert.All(dealt.Where(s => s.Count > 0), s => Assert.True(s.Distinct().Count() > 1));
        Assert.False(scene.gamePlay.hud.timer.activeSelf);

        Scene.Press("Pause");
        Scene.Press("Menu");
        Assert.False(scene.gamePlay.gameObject.activeSelf);
        Scene.Press("Play");
        Assert.Equal(dealt, Layout(scene.gamePlay));
    }

    [Fact]
    public void ResumedTutorialKeepsItsSecondBottle()
    {
        Scene scene = Start.Game();
        Scene.Press("Play");
        Scene.Press("Pause");
        Scene.Press("Menu");
        Scene.Press("Play");
        PlayerLoop.Run(2);
        Pour((0, 1));
        PlayerLoop.Run(9);
        Assert.True(Start.Open("WinPanel"));
    }

    [Fact]
    public void PourMovesTheTopRunAsFarAsItFitsAndRefusesAnotherColour()
    {
        Scene scene = Start.Playing(Start.Saved(2, "{'name':'Three Colours','collors':[1,1,1],'countFree':2,'bottles':[[0,1,1],[2,2,1],[2,2,2,2]]}"));
        List<Bottle> bottles = scene.gamePlay.bottles;

        // Bottle 0's top run is two 1s, but bottle 1, at three of four, has room for one, so one
        // moves; the other then goes to bottle 3, the first empty one.
        Scene.Tap(0);
        Scene.Tap(1);
        Assert.Equal(new[] { 0, 1 }, bottles[0].stack);
        Assert.Equal(new[] { 2, 2, 1, 1 }, bottles[1].stack);
        PlayerLoop.Run(1);
        Scene.Tap(0);
        Scene.Tap(3);
        Assert.Equal(new[] { 1 }, bottles[3].stack);
        PlayerLoop.Run(1);

        // Now 0 is on top of bottle 0 and 1 on bottle 3, so the pour is refused: nothing moves,
        // bottle 3 plays False, and the miss sound and haptic are logged.
        Scene.Tap(0);
        Scene.Tap(3);
        Assert.Equal(new[] { 0 }, bottles[0].stack);
        Assert.Equal("False", bottles[3].ani.state);
        Assert.Contains("sound: FalseSelect", Start.log.ToString());
        Assert.Contains("haptic: 4", Start.log.ToString());
    }

    [Fact]
    public void ATapOnTheSameBottleCancelsAndAFinishedBottleCannotBePicked()
    {
        Scene scene = Start.Playing(Start.Saved(2, "{'name':'Three Colours','collors':[1,1,1],'countFree':2,'bottles':[[0,1,1],[2,2,1],[2,2,2,2]]}"));
        // A second tap on the selected bottle deselects it; bottle 2 is already four of colour 2,
        // so tapping it selects nothing.
        Scene.Tap(0);
        Assert.True(scene.gamePlay.bottles[0].ani.bools["Select"]);
        Scene.Tap(0);
        Assert.False(scene.gamePlay.bottles[0].ani.bools["Select"]);
        Assert.Equal(GamePlay.State.Idle, scene.gamePlay.state);
        Scene.Tap(2);
        Assert.Equal(GamePlay.State.Idle, scene.gamePlay.state);
        Assert.Equal(new[] { 0, 1, 1 }, scene.gamePlay.bottles[0].stack);
    }

    [Fact]
    public void AFinishedBottleFliesToItsTarget()
    {
        Scene scene = Start.Playing(Start.Saved(3, "{'name':'Targets','collors':[1,1,1],'countFree':2,'haveTarget':true,'targets':[0,1],'bottles':[[1,1,1],[0,0,0,1],[2,2,0,2]]}"));
        Bottle blue = scene.gamePlay.bottles[0];
        Pour((1, 0));
        PlayerLoop.Run(2);

        Assert.True(blue.isEnd);
        Assert.Equal("Compelted", blue.ani.state);
        Assert.Equal("Play", GameObject.Find("FillBottle").GetComponent<Animator>().state);
        Assert.Contains("sound: Fill_Bottle", Start.log.ToString());
        Assert.False(blue.gameObject.activeSelf);
        GamePlay.Target target = scene.gamePlay.targets[1];
        Assert.Equal(0, target.target.count);
        Assert.True(target.shower.done.activeSelf);
        Assert.False(scene.gamePlay.targets[0].isDone);
    }

    [Fact]
    public void TheTimerOffersMoreTimeAtZeroThenGivesTheLoseReward()
    {
        Scene scene = Start.Game(("Level", "4"));
        Scene.Press("Play");
        // Level 4 is timed: 31 seconds in about 30 are left, and 31 more run it to zero.
        PlayerLoop.Run(31);
        Assert.InRange(scene.gamePlay.timer, 29.5f, 30.5f);
        PlayerLoop.Run(31);
        Assert.True(Start.Open("ExtraChance"));

        Scene.Press("TakeTime");
        // TakeTime adds about 30 seconds: a second later 28.5 to 29.5 remain; after 30 more,
        // GiveUp leads to the lose panel, whose claim pays 2 coins.
        PlayerLoop.Run(1);
        Assert.InRange(scene.gamePlay.timer, 28.5f, 29.5f);
        PlayerLoop.Run(30);
        Scene.Press("GiveUp");
        Scene.Press("LoseClaim");
        Assert.Equal("2", Start.Text("Coins"));
        Assert.True(Start.Open("MainMenu"));
        Assert.False(scene.gamePlay.gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTheTimerAndThePourUntilResumed()
    {
        Scene scene = Start.Playing(("Level", "4"));
        Scene.Tap(0);
        Scene.Tap(3);
        // A tenth of a second starts the pour from 0 to 3; pausing then holds both the clock and
        // the pour until Resume.
        PlayerLoop.Run(0.1f);
        Scene.Press("Pause");
        float timer = scene.gamePlay.timer;
        PlayerLoop.Run(5);
        Assert.Equal(timer, scene.gamePlay.timer);
        Assert.True(scene.gamePlay.bottles[3].isWorking);

        Scene.Press("Resume");
        PlayerLoop.Run(5);
        Assert.True(scene.gamePlay.timer < timer - 4);
        Assert.False(scene.gamePlay.bottles[3].isWorking);
    }

    [Fact]
    public void RestartKeepsTheLayoutAndClearsUndoWhileResetDealsANewOne()
    {
        Scene scene = Start.Playing(("Level", "2"));
        List<int>[] dealt = Layout(scene.gamePlay);
        Pour((0, 3));

        Scene.Press("Restart");
        Assert.Equal(dealt, Layout(scene.gamePlay));
        Assert.False(scene.gamePlay.hud.powerUp_02.btn.interactable);
        Scene.Press("Reset");
        Assert.NotEqual(dealt, Layout(scene.gamePlay));
    }

    [Fact]
    public void PowerUpsAddABottleFreezeTheTimerAndUndoPours()
    {
        Scene scene = Start.Playing(("Level", "4"));
        List<int>[] dealt = Layout(scene.gamePlay);
        Assert.False(scene.gamePlay.hud.powerUp_02.btn.interactable);

        // Level 4 has five bottles, so the added one is index 5; its float position is compared
        // with a tolerance.
        Scene.Press("AddBottle");
        Bottle added = scene.gamePlay.bottles[5];
        Assert.Equal((-0.6f, -1.5f), (added.transform.localPosition.x, added.transform.localPosition.y), (a, b) => System.Math.Abs(a.Item1 - b.Item1) + System.Math.Abs(a.Item2 - b.Item2) < 1e-4);
        Pour((0, 5));
        Assert.NotEmpty(added.stack);
        // The first Undo takes back the pour and the second the added bottle, leaving the dealt
        // five.
        Scene.Press("Undo");
        Assert.Empty(scene.gamePlay.bottles[5].stack);
        Scene.Press("Undo");
        Assert.Equal(dealt, Layout(scene.gamePlay));
        Scene.Point(new Vector3(10, 10));
        Assert.DoesNotContain("Exception", Start.log.ToString());

        Scene.Press("FreezeTime");
        float timer = scene.gamePlay.timer;
        // The freeze holds the clock for 9 seconds, and by 11 it is running again with the freeze
        // overlay hidden.
        PlayerLoop.Run(9);
        Assert.Equal(timer, scene.gamePlay.timer);
        PlayerLoop.Run(2);
        Assert.True(scene.gamePlay.timer < timer);
        Assert.False(scene.gamePlay.hud.freez.activeSelf);
    }

    [Fact]
    public void ExtraTimeBoosterIsAddedOnce()
    {
        Scene scene = Start.Game(("Level", "4"));
        Scene.Press("Booster1");
        Scene.Press("Play");
        PlayerLoop.Run(2);
        // Two seconds in, plain level 4 would show about 59 (30 left after 31 seconds), so
        // Booster1 adds 20 seconds, once.
        Assert.InRange(scene.gamePlay.timer, 78.5f, 79.5f);
    }

    [Fact]
    public void ALevelWithTheExtraBottleBoosterCanBeWon()
    {
        Scene scene = Start.Game(Start.Saved(2, "{'name':'Three Colours','collors':[1,1,1],'countFree':2,'bottles':[[0,0,0,1],[1,1,1,0],[2,2,2,2]]}"));
        Scene.Press("Booster2");
        Scene.Press("Play");
        PlayerLoop.Run(2);
        Assert.Equal(6, scene.gamePlay.bottles.Count);
        // With Booster2 there are six bottles, 3 to 5 empty: 0→3 moves a 1, 1→0 moves a 0 to make
        // four 0s, and 3→1 makes four 1s.
        Pour((0, 3), (1, 0), (3, 1));
        PlayerLoop.Run(3);
        Assert.True(Start.Open("WinPanel"));
    }

    [Fact]
    public void AWonTimedLevelStopsBehindItsWinPanel()
    {
        Scene scene = Start.Playing(Start.Saved(4, "{'name':'Against Time','collors':[1,1,1],'countFree':2,'time':60,'bottles':[[0,0,0,1],[1,1,1,0],[2,2,2,2]]}"));
        // These pours win: 1→3 moves a 0, 0→1 makes four 1s, and 3→0 makes four 0s.
        Pour((1, 3), (0, 1), (3, 0));
        PlayerLoop.Run(2);
        Assert.True(Start.Open("WinPanel"));
        // Undo and another pour behind the win panel, then 69 seconds, more than the level's 60,
        // must not open the extra-chance panel.
        Scene.Press("Undo");
        Pour((3, 0));
        PlayerLoop.Run(69);

        Assert.False(Start.Open("ExtraChance"));
        Scene.Press("WinClaim");
        Assert.Equal(5, scene.levelManager.indexLevel);
        Assert.Equal("1", Start.Text("Energy"));
    }

    [Fact]
    public void HiddenLayersShowOnlyTheTopRunUntilAPourUncoversThem()
    {
        Scene scene = Start.Playing(Start.Saved(5, "{'name':'Hidden','collors':[2,1,1],'countFree':2,'hideSecenderyItem':true,'time':180,'bottles':[[0,1,2,2],[2,2,1,1],[1,0,0,0],[1,0,2,0]]}"));
        // Tells, bottom first, which filled layers are shown: a white shower with its hide mark
        // off; Take skips the showers past the stack.
        bool[] Shown(int _bottle)
        {
            Bottle bottle = scene.gamePlay.bottles[_bottle];
            return bottle.showers.Take(bottle.stack.Count).Select(s => s.sr.color.Equals(Color.white) && !s.hideItem.activeSelf).ToArray();
        }
        Assert.Equal(new[] { false, false, true, true }, Shown(0));
        Assert.Equal(new[] { false, true, true, true }, Shown(2));

        // Bottle 4 is the first empty one; the two 2s move there, uncovering bottle 0's new top 1
        // while its 0 stays hidden.
        Pour((0, 4));
        Assert.Equal(new[] { false, true }, Shown(0));
    }
}
