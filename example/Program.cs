/*
 * Keeps a table of scenes by name and drives one of them from the console. Main builds the scene
 * named by the first argument, then reads commands line by line and turns them into mouse, key and
 * button input between Host.Frame calls. The registry fills itself the first time Scenes is
 * touched, because its static constructor calls Program.Register. Scenes.Build records the current
 * scene so that `show` can reach that scene's own Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The scene registry: each scene adds itself in Program.Register.
public static class Scenes
{
    /// <summary>
    /// Each entry holds two actions: index 0 builds the scene and index 1 prints its state. Add
    /// overwrites a name that is added again.
    /// </summary>
    static readonly Dictionary<string, Action[]> all = new Dictionary<string, Action[]>();
    static string current;

    static Scenes() { Program.Register(); }

    public static void Add(string name, Action build, Action show) { all[name] = new[] { build, show }; }
    public static bool Has(string name) { return all.ContainsKey(name); }
    public static IEnumerable<string> Names { get { return all.Keys; } }

    // Builds a registered scene; scenes loaded by name later (SceneManager.LoadScene) come here too.
    public static bool Build(string name)
    {
        if (!Has(name)) return false;
        // Host.SceneBuilder is pointed here before the builder runs. current is set first so that
        // Show reaches the new scene, and SceneName changes only after the build returns.
        Host.SceneBuilder = Build;
        current = name;
        all[name][0]();
        Host.SceneName = name;
        return true;
    }

    public static void Show() { if (current != null) all[current][1](); }
}

public static class Program
{
    public static void Register()
    {
        Scenes.Add("bang", BangScene.Build, BangScene.Show);
        Scenes.Add("menu", MenuScene.Build, MenuScene.Show);
        // Two names can share one builder pair: "menu" and "MainMenuScene" build the same scene,
        // as do "cartoon" and "AllCartoon".
        Scenes.Add("MainMenuScene", MenuScene.Build, MenuScene.Show);
        Scenes.Add("cartoon", CartoonScene.Build, CartoonScene.Show);
        Scenes.Add("AllCartoon", CartoonScene.Build, CartoonScene.Show);
        Scenes.Add("card", CardScene.Build, CardScene.Show);
        Scenes.Add("car", CarScene.Build, CarScene.Show);
        Scenes.Add("level", LevelScene.Build, LevelScene.Show);
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads as a half whatever the machine's locale;
    /// text that is not a number throws FormatException.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static int Main(string[] args)
    {
        Host.Reset();
        // An unknown or missing scene name prints the registered names and exits with code 1
        // before any scene is built.
        if (args.Length == 0 || !Scenes.Has(args[0]))
        {
            Console.WriteLine("unknown scene " + (args.Length > 0 ? args[0] : "(none)") + "; scenes: " + string.Join(", ", Scenes.Names));
            return 1;
        }
        Scenes.Build(args[0]);
        Host.Frame();
        string line;
        // Reading stops at end of input or once Host.QuitRequested is true. Blank lines are
        // skipped without an echo.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Run(w);
        }
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "wait": Host.Run(F(w[1])); break;
            case "click": case "rclick":
                // click presses mouse button 0 and rclick presses button 1. Each is down for one
                // frame and up for the next, at the given x and y.
                int b = w[0] == "click" ? 0 : 1;
                Host.MousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                Host.SetMouseButton(b, true); Host.Frame();
                Host.SetMouseButton(b, false); Host.Frame();
                break;
            case "hover": Host.MousePosition = new Vector3(F(w[1]), F(w[2]), 0); Host.Frame(); break;
            case "hold":
                Host.MousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                Host.SetMouseButton(0, true); Host.Run(F(w[3]));
                Host.SetMouseButton(0, false); Host.Frame();
                break;
            case "key":
                // Key names match case-insensitively, and a name that is not a KeyCode presses
                // Space instead. Two frames follow the press.
                Host.PressKey(Enum.TryParse(w[1], true, out KeyCode k) ? k : KeyCode.Space);
                Host.Frame(); Host.Frame();
                break;
            case "press": Press(w[1]); break;
            case "show":
                Console.WriteLine("scene: " + Host.SceneName);
                Kit.ShowTexts();
                Scenes.Show();
                break;
            default: Console.WriteLine("unknown command: " + string.Join(" ", w)); break;
        }
    }

    static void Press(string name)
    {
        // Buttons are matched by GameObject name, and only the first match is used. A button that
        // is not interactable is reported but still gets one frame; a name that matches no button
        // gets no frame.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (b.gameObject.name != name) continue;
            if (b.interactable) b.onClick.Invoke(); else Console.WriteLine("button " + name + " is not interactable");
            Host.Frame();
            return;
        }
        Console.WriteLine("no button " + name);
    }
}
