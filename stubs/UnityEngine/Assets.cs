// Stand-in for the Unity engine (not the engine): blank named assets (Sprite, AudioClip, Font, TextAsset, Material, Avatar, ScriptableObject).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)System.Activator.CreateInstance(typeof(T), true); }
    }

    public sealed class Sprite : Object
    {
        // Stand-in extra: a named blank sprite for scene builders.
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class Font : Object { }
    public sealed class Avatar : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }
}
