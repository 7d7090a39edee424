using UnityEngine;
using System;
using System.Collections;

namespace game
{
    public static class CommonIncludes
    {
        /// <summary>
        /// First descendant with that name at any depth, inactive ones included; null when none.
        /// </summary>
        public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
        {
            foreach (Transform child in fromGameObject.GetComponentsInChildren<Transform>(true))
            {
                if (child.gameObject != fromGameObject && child.name == withName)
                    return child.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Calls back each frame with the value lerped from 'from' to 'to' over the time, ending on 'to'.
        /// </summary>
        public static IEnumerator universalTimeLerp(float from, float to, float time, Action<float> onChange)
        {
            float elapsed = 0f;
            while (elapsed < time)
            {
                onChange(Mathf.Lerp(from, to, elapsed / time));
                yield return null;
                elapsed += Time.deltaTime;
            }
            onChange(to);
        }

        public static Color ConvertColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Turn about the vertical axis for a walker that faces the camera when walking down the
        /// screen: right is a quarter turn, up is a half turn.
        /// </summary>
        public static Quaternion DirectionByVector2(Vector2 direction)
        {
            float angle = Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg;
            return Quaternion.Euler(0f, -angle, 0f);
        }
    }
}
