/*
 * Two enemy kinds, a plain enemy and a skeleton; E_ENEMY is 0.
 */
namespace game
{
    public enum E_ENEMY_TYPES
    {
        E_ENEMY,
        E_SKELETON
    }
}
