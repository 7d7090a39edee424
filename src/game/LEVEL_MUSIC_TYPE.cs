/*
 * Two music kinds: the usual level track and the mini-game track.
 */
namespace game
{
    public enum LEVEL_MUSIC_TYPE
    {
        LEVEL_MUSIC,
        MINI_GAME_MUSIC
    }
}
