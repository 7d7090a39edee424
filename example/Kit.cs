/*
 * Builds named scene objects and UI pieces for the scene builders, reaches fields by name through
 * reflection, and prints `label: value` lines to the console. Obj is the base that Text and Button
 * build on, so every object they make is named, optionally parented and placed at z 0. Set and Get
 * share one field lookup, and ShowTexts prints the enabled texts for the show command.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Helpers for scene builders: objects, private fields, colliders, UI pieces and `show` lines.
public static class Kit
{
    /// <summary>
    /// DeclaredOnly makes each GetField look at one type only, so the loop in Field over base types
    /// is what finds fields declared higher up, private ones included.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static FieldInfo Field(object target, string field)
    {
        // Walks from the runtime type up to object, and the most derived declaration wins; a name
        // found nowhere throws ArgumentException naming the runtime type.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Any);
            if (f != null) return f;
        }
        throw new ArgumentException("no field " + field + " in " + target.GetType().Name);
    }

    public static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }
    public static T Get<T>(object target, string field) { return (T)Field(target, field).GetValue(target); }

    public static BoxCollider2D Box(GameObject go, float w, float h)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        GameObject go = Obj(name, parent);
        Button b = go.AddComponent<Button>();
        b.targetGraphic = go.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static void Print(string label, object value) { Console.WriteLine(label + ": " + value); }

    public static void ShowTexts()
    {
        // Disabled Text components are skipped. A null text prints as empty, and newlines print as
        // a backslash and n, so each text stays on one output line.
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled) Print(t.gameObject.name, (t.text ?? "").Replace("\n", "\\n"));
    }
}
