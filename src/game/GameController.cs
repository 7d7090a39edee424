using UnityEngine;

namespace game
{
    public static class GameController
    {
        public static int Current_level_number;
        public static bool isGamePlayCheats;

        /// <summary>
        /// The hit cursor is the "hit_cursor" texture from Resources; the normal one is the system cursor.
        /// </summary>
        public static void setCursor(CURSOR_TYPE type)
        {
            Texture2D texture = type == CURSOR_TYPE.HIT_CURSOR ? Resources.Load<Texture2D>("hit_cursor") : null;
            Cursor.SetCursor(texture, Vector2.zero, CursorMode.Auto);
        }
    }
}
