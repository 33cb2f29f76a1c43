using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scene as the example does, on fresh prefs in memory.</summary>
static class Start
{
    public static Scene Game(Action _prefs = null)
    {
        PlayerPrefs.Open(null);
        PlayerPrefs.SetString("AccessToken", "signed-in");
        _prefs?.Invoke();
        Scene scene = Scene.Build(Path.Combine(AppContext.BaseDirectory, "Data"));
        PlayerLoop.Run(PlayerLoop.Step);
        return scene;
    }

    public static bool Open(string _name) => GameObject.Find(_name) != null;
}
