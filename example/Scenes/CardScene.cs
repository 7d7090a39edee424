/*
 * Builds the level 12 card scene. It holds six face-down cards in two rows, three final slots, and
 * a dialogue panel with character, bubble and picture pieces. It also adds a level result panel
 * and the level config with dialogue sprites. Private fields of cards and the dialogue are written
 * and read by name through Kit.Set and Kit.Get. Show reports each card's face and state, the
 * active slots, the dialogue's line and pictures, the time scale and the medal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using game;
using CardGame;

public static class CardScene
{
    public const int Level = 12;
    static Transform cards, slotsRoot;
    static CDialog dialog;

    public static void Build()
    {
        MenuScene.FirstProfile();
        GameController.Current_level_number = Level;
        Host.BeginScene("card");
        GameObject root = Kit.Obj("CardGame");
        CardGameController memory = root.AddComponent<CardGameController>();
        memory.CardTypes = new List<Sprite> { Sprite.Create("card_mill"), Sprite.Create("card_bridge"), Sprite.Create("card_well") };
        // Three types with two cards each make six, the same count as the card objects built
        // below.
        memory.CardCounts = new List<int> { 2, 2, 2 };
        memory.CardFlySpeed = 8;
        cards = Kit.Obj("Cards", root.transform).transform;
        Sprite front = Sprite.Create("card_front"), back = Sprite.Create("card_back");
        for (int i = 0; i < 6; i++)
        {
            // i % 3 picks x -3, 0 or 3, and the first three cards sit at y 1 and the rest at y -2;
            // card4 lands at (0, -2).
            GameObject go = Kit.Obj("card" + i, cards, -3 + 3 * (i % 3), i < 3 ? 1 : -2);
            go.AddComponent<Image>().sprite = back;
            Kit.Obj("Photo", go.transform).AddComponent<Image>();
            Kit.Box(go, 2, 2.5f);
            Card card = go.AddComponent<Card>();
            card.RotationSpeed = 2;
            card.ClickEffect = new UnityEvent();
            // OpenFront and CloseFront are set by field name, so if Card has no field of that name
            // anywhere in its hierarchy the build throws ArgumentException.
            Kit.Set(card, "OpenFront", front);
            Kit.Set(card, "CloseFront", back);
        }
        Kit.Text("Score", root.transform);
        GameObject slots = Kit.Obj("Final", root.transform);
        slotsRoot = slots.transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Kit.Obj("slot" + i, slots.transform, -4 + 4 * i, 4);
            Kit.Obj("Photo", slot.transform).AddComponent<Image>();
            Kit.Text("count" + i, slot.transform);
            // Slots are added to FinPositions in order, slot0 to slot2, at x -4, 0 and 4 on y 4.
            memory.FinPositions.Add(slot.transform);
        }
        Kit.Text("timing", Kit.Obj("UpPanel", root.transform).transform).gameObject.AddComponent<CLevelTiming>();
        Kit.Obj("fireworks", root.transform).SetActive(false);

        GameObject dialogObj = Kit.Obj("dialog_panel", root.transform);
        dialog = dialogObj.AddComponent<CDialog>();
        dialogObj.AddComponent<InGameDialog>();
        GameObject panel = Kit.Obj("panel", dialogObj.transform);
        dialog.DialogPanel = panel;
        dialog.PersLeft = Kit.Obj("pers_left", panel.transform).AddComponent<Image>();
        dialog.PersRight = Kit.Obj("pers_right", panel.transform).AddComponent<Image>();
        dialog.PersLeftName = Kit.Text("name_left", panel.transform);
        dialog.PersRightName = Kit.Text("name_right", panel.transform);
        Kit.Obj("bg_right", panel.transform);
        Transform bubbles = Kit.Obj("bubbles", panel.transform).transform;
        dialog.BubbleLeft = Bubble("bubble_left", bubbles);
        dialog.BubbleRight = Bubble("bubble_right", bubbles);
        dialog.ImageBubbleLeft = ImageBubble("image_bubble_left", bubbles);
        dialog.ImageBubbleRight = ImageBubble("image_bubble_right", bubbles);
        // The whole panel starts inactive, and Show reads its activeSelf to print open or closed.
        panel.SetActive(false);

        GameObject result = Kit.Obj("level_result_panel", root.transform);
        result.AddComponent<CLevelResult>();
        Kit.Text("level_result_text", result.transform);
        result.SetActive(false);

        CLevelConfig config = Kit.Obj("LevelConfig").AddComponent<CLevelConfig>();
        config.DialogSprites = new[] { Sprite.Create("hero_happy"), Sprite.Create("elder") };
        // DialogImage lines up with DialogSprites by index, and its first entry is null.
        config.DialogImage = new[] { null, Sprite.Create("plan_mill") };
        config.dialog_key = "card_dlg";
        Kit.Obj("Awards").AddComponent<CInGameAwards>();
        Host.EndScene();
    }

    static GameObject Bubble(string name, Transform parent)
    {
        GameObject go = Kit.Obj(name, parent);
        go.AddComponent<Image>();
        Kit.Text("line", go.transform);
        Kit.Text("speaker", go.transform);
        Kit.Text("timer", go.transform);
        go.SetActive(false);
        return go;
    }

    static GameObject ImageBubble(string name, Transform parent)
    {
        GameObject go = Kit.Obj(name, parent);
        go.AddComponent<Image>();
        Kit.Obj("picture", go.transform).AddComponent<Image>();
        go.SetActive(false);
        return go;
    }

    public static void Show()
    {
        List<string> states = new List<string>();
        foreach (Transform t in cards)
        {
            Card card = t.GetComponent<Card>();
            // A deactivated card counts as matched; otherwise the private isOpen field decides
            // between open and closed.
            string state = !t.gameObject.activeSelf ? "matched" : Kit.Get<bool>(card, "isOpen") ? "open" : "closed";
            states.Add(t.name + " " + BangScene.Pos(t) + " " + Kit.Get<Sprite>(card, "CardSprite").name + " " + state);
        }
        Kit.Print("cards", string.Join(", ", states));
        List<string> slots = new List<string>();
        // Slots that have been deactivated are left out.
        foreach (Transform slot in slotsRoot)
            if (slot.gameObject.activeSelf)
                slots.Add(slot.name + " " + BangScene.Pos(slot));
        Kit.Print("slots", string.Join(", ", slots));
        List<string> pictures = new List<string>();
        // GetComponentsInChildren skips inactive objects, so only pictures of shown image bubbles
        // are listed. The parent-name test keeps the picture child and drops the bubble's own
        // Image, whose parent is bubbles.
        foreach (Image image in dialog.DialogPanel.GetComponentsInChildren<Image>())
            if (image.transform.parent.name.StartsWith("image_bubble"))
                pictures.Add(image.sprite.name);
        // The line index comes from the dialogue's private current_string field and is printed
        // only while the panel is active.
        Kit.Print("dialogue", dialog.DialogPanel.activeSelf ? "open, line " + Kit.Get<int>(dialog, "current_string") + ", pictures [" + string.Join(", ", pictures) + "]" : "closed");
        Kit.Print("time scale", Time.timeScale);
        BangScene.ShowInterface(Level);
    }
}
