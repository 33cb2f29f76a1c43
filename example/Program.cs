// The example host: starts the server stand-in, builds the scene and runs the player loop on the commands
// that it reads, one a line. `dotnet run --project example -- shots` opens the screenshot tool's scene.
using System;
using System.IO;
using System.Linq;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Stays null when the shots scene is built, since BuildShots returns no Scene; Show relies on
    /// that to print nothing in that mode.
    /// </summary>
    static Scene scene;

    static void Main(string[] _args)
    {
        // Only the first argument is checked: "shots" builds the screenshot scene and skips the
        // prefs file, the server and the game scene.
        if (_args.Length > 0 && _args[0] == "shots")
            Scene.BuildShots();
        else
        {
            // Prefs are opened, and the server address is set, before Scene.Build, because Build
            // ends by activating its root, and that runs the components' start-up code.
            PlayerPrefs.Open("prefs.json");
            GameCenter.url_Main = new GameServer().url;
            scene = Scene.Build(Path.Combine(AppContext.BaseDirectory, "Data"));
        }
        // Runs one step before any command is read, so the just-activated scene has had a frame by
        // the time the first command acts on it.
        PlayerLoop.Run(PlayerLoop.Step);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Splits into at most two parts, the command word and everything after it. For
            // example, "menu Level Next Level" gives "menu" and "Level Next Level".
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            // Echoes each input line, so the output reads as a transcript of commands and their
            // results.
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "show":
                    Show();
                    break;
                case "press":
                    Scene.Press(rest);
                    break;
                case "tap":
                    Scene.Tap(int.Parse(rest));
                    break;
                case "point":
                    // "point 120 300" gives xy = {120, 300}. The screen point's z stays 0.
                    float[] xy = rest.Split(' ').Select(float.Parse).ToArray();
                    Scene.Point(new Vector3(xy[0], xy[1]));
                    break;
                case "wait":
                    // Advances the loop by the given number of seconds rather than by one step.
                    PlayerLoop.Run(float.Parse(rest));
                    break;
                case "menu":
                    // The rest is split once more: "Level Next Level" becomes the object "Level"
                    // and the item "Next Level", so an item name may contain spaces.
                    string[] item = rest.Split(' ', 2);
                    Scene.Menu(item[0], item[1]);
                    break;
                case "quit":
                    PlayerLoop.Quit();
                    return;
                default:
                    // Also reached for an empty line, whose first word is "".
                    Console.WriteLine("commands: show, press NAME, tap BOTTLE, point X Y, wait SECONDS, menu OBJECT ITEM, quit");
                    break;
            }
        }
        // Reached when standard input ends without a quit command.
        PlayerLoop.Quit();
    }

    /// <summary>Prints the screen as text: counters, the level in play, and each open panel's labels and buttons.</summary>
    static void Show()
    {
        if (scene == null) return;
        // The counters are looked up by object name. Coins and Gems are built under Currency, and
        // Energy under EnergySystem. The hint is the name of the first active tutorial object, or
        // "none".
        Console.WriteLine($"state {scene.game.state} | coins {GameObject.Find("Coins").GetComponent<RTLTextMeshPro>().text}"
            + $" gems {GameObject.Find("Gems").GetComponent<RTLTextMeshPro>().text} energy {GameObject.Find("Energy").GetComponent<RTLTextMeshPro>().text}"
            + $" | hint {TutorialManager.Instance.hints.FirstOrDefault(h => h.activeSelf)?.name ?? "none"}");
        GamePlay play = GameManager.gamePlay;
        // The level block prints only when a board is set and visible. Otherwise only the open
        // panels follow.
        if (play && play.obj.activeInHierarchy)
        {
            Console.WriteLine($"level {play.nowLevel.name} ({play.name}) | time {(play.hud.timer.activeSelf ? play.hud.timer_txt.text : "none")}"
                + $"{(play.hud.freez.activeSelf ? " frozen" : "")} | progress {play.hud.progressBar.value_txt.text}"
                + $" | undo {(play.hud.powerUp_02.btn.interactable ? "on" : "off")}");
            for (int i = 0; i < play.bottles.Count; i++)
            {
                Bottle bottle = play.bottles[i];
                // Pairs each colour id in the stack with the shower at the same index. A layer
                // prints as its colour's sprite name, or as "?" when the bottle hides items and
                // that layer's shower is not shown.
                string layers = string.Join(" ", bottle.stack.Select((c, j) => bottle.showers[j].show || !bottle.hideItem ? play.config.sprites[c].name : "?"));
                // "flown" marks a bottle whose object is inactive. "selected" marks one whose
                // Animator bool Select is true. "shaken" marks one whose animator state is the
                // string "False".
                Console.WriteLine($"  bottle {i}: [{layers}]{(bottle.isEnd ? " done" : "")}{(bottle.gameObject.activeSelf ? "" : " flown")}"
                    + $"{(bottle.ani.bools.TryGetValue("Select", out bool up) && up ? " selected" : "")}{(bottle.ani.state == "False" ? " shaken" : "")}");
            }
            // Targets are read from the pool's parent object, and inactive children are skipped,
            // so pooled copies not in use do not print.
            Transform targets = play.poolTargetShower.parent;
            for (int i = 0; i < targets.childCount; i++)
                if (targets.GetChild(i).GetComponent<TargetShower>() is TargetShower target && target.gameObject.activeSelf)
                    Console.WriteLine($"  target {target.icon.sprite.name} {target.count_txt.text}{(target.done.activeSelf ? " done" : "")}");
        }
        foreach (GameObject panel in scene.panels.Where(p => p.activeInHierarchy))
        {
            Console.WriteLine("panel " + panel.name);
            Walk(panel.transform);
        }
    }

    /// <summary>
    /// Prints a subtree depth first. An inactive object ends the descent, so nothing under it
    /// prints even if active itself. One object can print up to three lines: its text, its image's
    /// sprite and its button.
    /// </summary>
    static void Walk(Transform _item)
    {
        if (!_item.gameObject.activeSelf) return;
        if (_item.GetComponent<RTLTextMeshPro>() is RTLTextMeshPro text) Console.WriteLine($"  {_item.name}: {text.text}");
        // The ?. covers objects that have no Image, and also images with no sprite.
        if (_item.GetComponent<Image>()?.sprite is Sprite sprite) Console.WriteLine($"  {_item.name} image: {sprite.name}");
        if (_item.GetComponent<Button>() is Button button) Console.WriteLine($"  [{_item.name}]{(button.interactable ? "" : " (off)")}");
        for (int i = 0; i < _item.childCount; i++) Walk(_item.GetChild(i));
    }
}
