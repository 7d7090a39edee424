using UnityEngine;

namespace game
{
    /// <summary>
    /// Tint of a level object's image: a base tint (hover) and a temporary one laid over it
    /// (red or white flashes) until ResetTempColor.
    /// </summary>
    public class HitImage : MonoBehaviour
    {
        private SpriteRenderer image;
        private Color baseColor = CommonIncludes.ConvertColor(128, 128, 128, 128);
        private bool isTempColor;

        void Awake()
        {
            image = GetComponent<SpriteRenderer>();
            image.color = baseColor;
        }

        public void SetBaseColor(Color color)
        {
            baseColor = color;
            if (!isTempColor)
            {
                image.color = baseColor;
            }
        }

        public void SetTempColor(Color color)
        {
            isTempColor = true;
            image.color = color;
        }

        public void ResetTempColor()
        {
            isTempColor = false;
            image.color = baseColor;
        }
    }
}
