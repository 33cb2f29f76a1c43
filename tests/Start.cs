using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scene as the example does, on fresh prefs in memory, and keeps its log.</summary>
static class Start
{
    public static StringWriter log;

    public static Scene Game(params (string, string)[] _prefs)
    {
        PlayerPrefs.Open(null);
        PlayerPrefs.SetString("AccessToken", "signed-in");
        foreach ((string key, string value) in _prefs) PlayerPrefs.SetString(key, value);
        Console.SetOut(log = new StringWriter());
        Scene scene = Scene.Build(Path.Combine(AppContext.BaseDirectory, "Data"));
        PlayerLoop.Run(PlayerLoop.Step);
        return scene;
    }

    /// <summary>Starts the game and plays its level past the door's opening.</summary>
    public static Scene Playing(params (string, string)[] _prefs)
    {
        Scene scene = Game(_prefs);
        Scene.Press("Play");
        PlayerLoop.Run(2);
        return scene;
    }

    /// <summary>Prefs that resume level _index with the saved layout _data.</summary>
    public static (string, string)[] Saved(int _index, string _data) =>
        new[] { ("Level", _index.ToString()), ("ResetGame2", "0"), ("LevelDataGamePlay", _data) };

    public static bool Open(string _name) => GameObject.Find(_name) != null;

    /// <summary>An object by a path from an active object, such as "WinReward/Count"; the last may be hidden.</summary>
    public static Transform Find(string _path)
    {
        string[] names = _path.Split('/');
        Transform item = GameObject.Find(names[0]).transform;
        foreach (string name in names.Skip(1))
            item = Enumerable.Range(0, item.childCount).Select(item.GetChild).First(c => c.name == name);
        return item;
    }

    public static string Text(string _path) => Find(_path).GetComponent<RTLTMPro.RTLTextMeshPro>().text;
}
