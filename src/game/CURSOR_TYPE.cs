/*
 * Names the two cursors that GameController.setCursor can show.
 */
namespace game
{
    public enum CURSOR_TYPE
    {
        NORMAL_CURSOR,
        HIT_CURSOR
    }
}
