// Stand-in for the Unity engine (not the engine): Cursor.SetCursor (remembers the texture) and Texture2D.
namespace UnityEngine
{
    public sealed class Texture2D : Object { }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        internal static Texture2D current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
    }
}
