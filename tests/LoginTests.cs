/*
 * Checks the sign-in that runs when no access token is saved. Against a local GameServer, the game
 * fetches and stores a token, then reuses it with the server down. With a failing or silent
 * server, it stays unregistered but can still be played.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void AGuestSignsInOnceAndKeepsTheToken()
    {
        GameServer server = new GameServer();
        // Set before Start.Game, since building the scene and its first step already start the
        // request.
        GameCenter.url_Main = server.url;
        Start.Game(("AccessToken", ""));
        Assert.True(GameCenter.loading);
        PlayerLoop.Run(PlayerLoop.Step);
        Assert.False(GameCenter.loading);
        Assert.Contains("successful", Start.log.ToString());
        string token = PlayerPrefs.GetString("AccessToken");
        Assert.Equal(32, token.Length);

        server.Stop();
        // Rebuilding the scene without Start.Game keeps the prefs, so the stored token has to
        // serve with no server running.
        Scene.Build(Path.Combine(AppContext.BaseDirectory, "Data"));
        PlayerLoop.Run(1);
        Assert.False(GameCenter.loading);
        Assert.Equal(token, GameCenter.key);
    }

    [Fact]
    public void AnotherStatusOrNoAnswerLeavesThePlayerUnregisteredAndTheGameGoing()
    {
        GameServer server = new GameServer();
        GameCenter.url_Main = server.url;
        string device = SystemInfo.deviceUniqueIdentifier;
        // An empty device id makes the sign-in fail; the finally block restores it for later
        // tests.
        SystemInfo.deviceUniqueIdentifier = "";
        try
        {
            Scene scene = Start.Game(("AccessToken", ""));
            PlayerLoop.Run(PlayerLoop.Step);
            Assert.Contains("failed", Start.log.ToString());
            Assert.False(GameCenter.IsRegister);
            Scene.Press("Play");
            PlayerLoop.Run(2);
            Assert.True(scene.gamePlay.isplaying);
        }
        finally
        {
            SystemInfo.deviceUniqueIdentifier = device;
            server.Stop();
        }
        Start.Game(("AccessToken", ""));
        PlayerLoop.Run(PlayerLoop.Step);
        Assert.False(GameCenter.loading);
        Assert.False(GameCenter.IsRegister);
    }
}
