/*
 * Declares a serializable class in namespace game that has no members.
 */
namespace game
{
    [System.Serializable]
    public class CCraftConfig
    {
    }
}
