/*
 * Builds the cartoon scene: a scene manager, a canvas with a text and a Next button, and two
 * CCartoonScene slide shows. The second show starts inactive and is linked as the first one's
 * NextCartoon. Show prints the slide number of each active show and, when a CartuneMusic object
 * exists, whether its music is soft and playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using game;

public static class CartoonScene
{
    public static void Build()
    {
        MenuScene.FirstProfile();
        // The scene that sent the player here names the scene that follows the cartoons.
        string after = CProfileManager.getCurrentProfileName() + ".AfterCartooneScene";
        // An existing value is left as it is; only a missing key gets MapScene.
        if (!PlayerPrefs.HasKey(after))
        {
            PlayerPrefs.SetString(after, "MapScene");
            PlayerPrefs.Save();
        }
        Host.BeginScene("cartoon");
        Kit.Obj("SceneManager").AddComponent<CSceneManager>();
        GameObject canvas = Kit.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        Kit.Text("Text", canvas.transform);
        Kit.Button("Next", canvas.transform);

        // The trailing bools become isSoftMusic, one per slide: true, false, true for the first
        // show's three slides.
        CCartoonScene first = Cartoon("Cartoon_Lv1", canvas.transform, new[] { "cartoon1_1", "cartoon1_2", "cartoon1_3" }, true, false, true);
        first.NextCartoon = Cartoon("Cartoon_2", canvas.transform, new[] { "cartoon2_1", "cartoon2_2" }, false, true);
        first.NextCartoon.gameObject.SetActive(false);
        Host.EndScene();
    }

    static CCartoonScene Cartoon(string name, Transform canvas, string[] keys, params bool[] soft)
    {
        GameObject go = Kit.Obj(name, canvas);
        CCartoonScene cartoon = go.AddComponent<CCartoonScene>();
        cartoon.strings = new List<string>(keys);
        cartoon.isSoftMusic = new List<bool>(soft);
        cartoon.single_string_time = 4f;
        foreach (string key in keys)
            Kit.Obj("slide_" + key, go.transform).AddComponent<Image>().sprite = Sprite.Create(key);
        return cartoon;
    }

    public static void Show()
    {
        // FindObjectsOfType returns only active objects, so the inactive second show is not
        // listed. current_string 0 prints as slide 1.
        foreach (CCartoonScene cartoon in Object.FindObjectsOfType<CCartoonScene>())
            Kit.Print("cartoon", cartoon.name + " slide " + (Kit.Get<int>(cartoon, "current_string") + 1) + " of " + cartoon.strings.Count);
        GameObject music = GameObject.Find("CartuneMusic");
        if (music)
        {
            AudioSource source = music.GetComponent<AudioSource>();
            Kit.Print("music", (source.volume < 1f ? "soft" : "loud") + (source.isPlaying ? ", playing" : ""));
        }
    }
}
