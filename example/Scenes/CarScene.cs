/*
 * Builds the level 16 mini-game. A car sits on a road driven by a CarController, three border
 * start points lie across the road, and Coin and Rock border prefabs have Effects that add or
 * subtract score. It reuses the bang scene's Interface with the values 3 and 6. Show prints the
 * car's position and the borders still at x above -4.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using game;
using CarGame;

public static class CarScene
{
    public const int Level = 16;
    static Transform borders, car;

    public static void Build()
    {
        MenuScene.FirstProfile();
        GameController.Current_level_number = Level;
        Host.BeginScene("car");
        Kit.Obj("Main Camera").AddComponent<Camera>();
        GameObject root = Kit.Obj("CarGame");
        CarGameController cars = root.AddComponent<CarGameController>();
        cars.Pattern = new List<int> { 1, 2, 12, 21, 112 };
        cars.PatternRoadLength = 2;
        borders = Kit.Obj("Borders", root.transform).transform;

        // The lane runs across the road: Left, middle and Right are 2 apart, and borders start 12
        // units up the road from each lane point, so each one runs over one of them.
        Vector3 across = new Vector3(0.47703f, -0.87889f), down = new Vector3(-0.87889f, -0.47703f);
        GameObject road = Kit.Obj("Road", root.transform);
        CarController driver = road.AddComponent<CarController>();
        driver.Speed = 3;
        // across and down are perpendicular unit vectors. Left sits at -2 across, about (-0.95,
        // 1.76), and Right at +2 across, about (0.95, -1.76).
        Kit.Obj("Left", road.transform, -2 * across.x, -2 * across.y);
        Kit.Obj("Right", road.transform, 2 * across.x, 2 * across.y);
        Kit.Obj("target", road.transform);
        // The car starts on the Left lane point and is a child of the root, not of the road.
        car = Kit.Obj("Car", root.transform, -2 * across.x, -2 * across.y).transform;
        driver.CarTransform = car;
        cars.carCollider = Kit.Box(car.gameObject, 1, 1);

        cars.StartBordersPositions = new List<Transform>();
        GameObject starts = Kit.Obj("StartBordersPositions", root.transform);
        for (int i = -1; i <= 1; i++)
        {
            // For i = -1 this gives about (9.59, 7.48): the Left lane point moved 12 units
            // opposite to down.
            Vector3 p = across * 2 * i - down * 12;
            cars.StartBordersPositions.Add(Kit.Obj("start" + (i + 1), starts.transform, p.x, p.y).transform);
        }
        cars.BordersPrefab = new List<Border> { Prefab("Coin", true), Prefab("Rock", false) };

        BangScene.Interface(root.transform, 3, 6);
        Host.EndScene();
    }

    static Border Prefab(string name, bool good)
    {
        GameObject go = Kit.Obj(name);
        Border border = go.AddComponent<Border>();
        border.speed = 4;
        border.Effect = new UnityEvent();
        // The cast gives the conditional a single delegate type; Coin's Effect adds score and
        // Rock's subtracts it.
        border.Effect.AddListener(good ? (UnityAction)border.AddScore : border.SubScore);
        return Host.Prefab(go).GetComponent<Border>();
    }

    public static void Show()
    {
        Kit.Print("car", BangScene.Pos(car));
        List<string> live = new List<string>();
        // Borders at x -4 or less are left out of the list.
        foreach (Transform t in borders)
            if (t.position.x > -4)
                live.Add(t.name.Replace("(Clone)", "") + " " + BangScene.Pos(t) + (t.GetComponent<Border>().isHit ? " hit" : ""));
        Kit.Print("borders", string.Join(", ", live));
        BangScene.ShowInterface(Level);
    }
}
