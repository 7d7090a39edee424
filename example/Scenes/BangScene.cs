/*
 * Builds the level 8 mini-game scene. It has a BangGameController with a pattern, three positions
 * in a row, and two target prefabs: one whose Effect adds score and one whose Effect subtracts it.
 * Interface is reused by the car scene, and Pos and ShowInterface by the other scenes' Show
 * methods. Show lists the children of Targets with their positions and marks those with a disabled
 * collider as hit.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using game;
using MiniGame;
using BangGame;

public static class BangScene
{
    public const int Level = 8;
    static Transform targets;

    public static void Build()
    {
        // The profile and the level number are set before BeginScene, as in the car, card and
        // level scenes.
        MenuScene.FirstProfile();
        GameController.Current_level_number = Level;
        Host.BeginScene("bang");
        GameObject root = Kit.Obj("BangGame");
        BangGameController bang = root.AddComponent<BangGameController>();
        bang.Pattern = new List<int> { 1, 12, 211, 2 };
        targets = Kit.Obj("Targets", root.transform).transform;
        GameObject places = Kit.Obj("Positions", root.transform);
        // The places land at x -4, 0 and 4 on y 0, for i = 0, 1 and 2.
        for (int i = 0; i < 3; i++)
            bang.Positions.Add(Kit.Obj("place" + i, places.transform, -4 + 4 * i, 0).transform);

        GameObject target = Kit.Obj("Target");
        Kit.Box(target, 1.5f, 1.5f);
        Target t = target.AddComponent<Target>();
        t.Effect = new UnityEvent();
        t.Effect.AddListener(t.AddScore);
        GameObject fish = Kit.Obj("Fish");
        Kit.Box(fish, 1.5f, 1.5f);
        Kit.Obj("splash", fish.transform).SetActive(false);
        FishTarget f = fish.AddComponent<FishTarget>();
        f.Effect = new UnityEvent();
        f.Effect.AddListener(f.SubScore);
        // The list takes its components from the objects that Host.Prefab returns for the two
        // built templates.
        bang.TargetPrefab = new List<Target> { Host.Prefab(target).GetComponent<Target>(), Host.Prefab(fish).GetComponent<FishTarget>() };

        Interface(root.transform, 2, 4);
        Host.EndScene();
    }

    /// <summary>
    /// The mini-game interface shared with the car scene: StarScore, CountDownTimer, the result
    /// panel and the awards counter.
    /// </summary>
    public static void Interface(Transform root, int silver, int gold)
    {
        StarScore score = Kit.Text("Score", root, "0").gameObject.AddComponent<StarScore>();
        score.SilverScore = silver;
        score.GoldScore = gold;
        Kit.Text("Timer", root).gameObject.AddComponent<CountDownTimer>();
        GameObject panel = Kit.Obj("level_result_panel", Kit.Obj("Minigame_Interface", root).transform);
        panel.AddComponent<ResultPanel>();
        Kit.Text("result_text", panel.transform);
        // The result panel starts inactive and sits under Minigame_Interface; the awards counter
        // goes at the scene root.
        panel.SetActive(false);
        Kit.Obj("Awards").AddComponent<CInGameAwards>();
    }

    public static string Pos(Transform t)
    {
        // Formats the world position to two decimals with the invariant culture, for example
        // (-4.00, 0.00) for place0.
        return "(" + t.position.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + t.position.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
    }

    public static void ShowInterface(int level)
    {
        // GameObject.Find returns only active objects, so the panel reads closed until something
        // activates it.
        GameObject panel = GameObject.Find("level_result_panel");
        Kit.Print("result panel", panel ? "open" : "closed");
        Kit.Print("medal", CProfileManager.getProperty("level" + level + "_medal"));
    }

    public static void Show()
    {
        List<string> live = new List<string>();
        foreach (Transform t in targets)
            live.Add(t.name.Replace("(Clone)", "") + " " + Pos(t) + (t.GetComponent<Collider2D>().enabled ? "" : " hit"));
        Kit.Print("targets", string.Join(", ", live));
        ShowInterface(Level);
    }
}
