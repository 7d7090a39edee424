/*
 * Three difficulty levels; by default EASY is 0, NORMAL 1 and HARD 2.
 */
namespace game
{
    public enum DIFFICULTY_NAMES
    {
        EASY,
        NORMAL,
        HARD
    }
}
