/*
 * Lets any GameObject call getChildGameObject as an extension method, forwarding to
 * game.CommonIncludes.
 */
using UnityEngine;

namespace CommonIncludes_decorator
{
    public static class CommonIncludesDecorator
    {
        public static GameObject getChildGameObject(this GameObject fromGameObject, string withName)
        {
            return game.CommonIncludes.getChildGameObject(fromGameObject, withName);
        }
    }
}
