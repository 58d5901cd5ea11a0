// The host: does the Unity editor's and engine's part. It sets the project's layers, tags and layer
// matrix, registers the scenes built in code, starts the Menu, runs the player loop, and reads typed
// commands from standard input, one a line:
//   tap NAME | press NAME | release NAME | wait SECONDS | screen [WORD] | pause | quit
// Settings come from the environment: GAME_DATA (data folder), GAME_SCREEN (e.g. 1920x1080),
// GAME_GPU (graphics device name), GAME_LANGUAGE (system language, e.g. German). Frames keep pace
// with the clock, as the game reads the clock for its average speed; GAME_FAST=1 runs them at once.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    const float FrameTime = 1f / 60f;
    static readonly string[] layers = { "Ground", "CarAndCarParts", "Fragments_AC_Zombies", "Ragdoll", "Dest_Obj", "Zombie", "Barel", "PoolPlaceholder", "PoolTrigger" };

    static int Main()
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? "data";
        var size = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "1920x1080").Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);
        SystemInfo.graphicsDeviceName = Environment.GetEnvironmentVariable("GAME_GPU") ?? "Adreno (TM) 640";
        Application.systemLanguage = Enum.Parse<SystemLanguage>(Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "English");

        SetUpLayers();
        SceneManager.Register("Menu", MenuScene.Build);
        for (int level = 1; level <= 4; level++)
            for (int section = 1; section <= 3; section++)
            {
                int l = level, s = section;
                SceneManager.Register("lvl_" + l + "_" + s, () => LevelScene.Build(l, s));
            }
        SceneManager.LoadScene("Menu");
        Frame();
        PlayerLoop.Broadcast("OnApplicationFocus", true);

        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Button(arg, b => { b.Press(); b.Release(); b.Click(); }); break;
                case "press": Button(arg, b => b.Press()); break;
                case "release": Button(arg, b => b.Release()); break;
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "screen": PrintScreen(arg); break;
                case "pause":
                    PlayerLoop.Broadcast("OnApplicationFocus", false);
                    PlayerLoop.Broadcast("OnApplicationPause", true);
                    PlayerLoop.Broadcast("OnApplicationPause", false);
                    PlayerLoop.Broadcast("OnApplicationFocus", true);
                    break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            Frame();
        }
        Console.WriteLine("quit");
        return 0;
    }

    static string scene;

    /// <summary>One frame; when it has loaded a scene, says so and runs the scene's first frame, so
    /// that its scripts have started before the player can touch it.</summary>
    static void Frame()
    {
        PlayerLoop.Frame(FrameTime);
        if (scene == SceneManager.activeSceneName) return;
        Console.WriteLine("scene " + (scene = SceneManager.activeSceneName));
        PlayerLoop.Frame(FrameTime);
    }

    static void SetUpLayers()
    {
        LayerMask.Define(0, "Default");
        for (int i = 0; i < layers.Length; i++) LayerMask.Define(8 + i, layers[i]);
        int placeholder = LayerMask.NameToLayer("PoolPlaceholder"), trigger = LayerMask.NameToLayer("PoolTrigger");
        for (int i = 0; i < 32; i++)
        {
            if (i != trigger) Physics2D.IgnoreLayerCollision(placeholder, i);
            if (i != placeholder) Physics2D.IgnoreLayerCollision(trigger, i);
        }
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ragdoll"), LayerMask.NameToLayer("CarAndCarParts"));
    }

    static void Button(string name, Action<tk2dUIItem> act)
    {
        var button = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(b => b.name == name);
        if (button == null) Console.WriteLine("no active button " + name);
        else act(button);
    }

    static void Wait(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        bool fast = Environment.GetEnvironmentVariable("GAME_FAST") == "1";
        for (float t = 0; t < seconds && !Application.quitRequested; t += FrameTime)
        {
            Frame();
            int ahead = (int)((t + FrameTime) * 1000 - clock.ElapsedMilliseconds);
            if (!fast && ahead > 0) System.Threading.Thread.Sleep(ahead);
        }
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    /// <summary>Each active text, sprite, line and GUI label as it would be seen: path, text or sprite,
    /// colour (alpha last), position and any turn; with a word, only those whose path holds it.</summary>
    static void PrintScreen(string word)
    {
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            string shown = c is TextMeshPro t && t.enabled && t.text != "" ? "\"" + t.text.Replace("\n", "\\n") + "\" " + Hex(t.color)
                : c is tk2dBaseSprite s && s.enabled ? "sprite=" + s.spriteName + " " + Hex(s.color)
                : c is LineRenderer l && l.enabled ? "line " + Point(l.GetPosition(0)) + "-" + Point(l.GetPosition(l.positionCount - 1))
                : c is Renderer r && r.enabled ? "mesh"
                : null;
            string path = Path(c.transform);
            if (shown == null || !path.Contains(word)) continue;
            float turn = c.transform.eulerAngles.z;
            Console.WriteLine(path + " " + shown + " " + Point(c.transform.position) + (turn > 0.005f && turn < 359.995f ? " rot=" + turn.ToString("0.0", CultureInfo.InvariantCulture) : ""));
        }
        PlayerLoop.RunGUI();
        foreach (var label in GUI.labels)
            if (("GUI/" + label.text).Contains(word))
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "GUI \"{0}\" ({1}, {2}, {3}, {4})", label.text, label.rect.x, label.rect.y, label.rect.width, label.rect.height));
    }

    static string Point(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y); }

    static string Hex(Color c)
    {
        return "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(Mathf.Clamp01(v) * 255)).ToString("X2")));
    }
}
