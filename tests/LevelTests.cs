using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void FirstLevelIsWonByPouringTheSingleLayerOntoTheThree()
    {
        Scene scene = Start.Game();
        Assert.True(Start.Open("MainMenu"));
        Scene.Press("Play");
        PlayerLoop.Run(2);
        Assert.Equal(new[] { 1, 3 }, scene.gamePlay.bottles.Select(b => b.stack.Count));

        Scene.Tap(0);
        Scene.Tap(1);
        PlayerLoop.Run(10);

        Assert.Equal(new[] { 0, 0, 0, 0 }, scene.gamePlay.bottles[1].stack);
        Assert.True(scene.gamePlay.bottles[1].isEnd);
        Assert.True(Start.Open("WinPanel"));
    }
}
