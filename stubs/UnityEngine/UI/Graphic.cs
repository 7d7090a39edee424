// Stand-in for the Unity engine (not the engine): UI Graphic, Image and Text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Empty here, also for Image, while Unity's Image resizes its rect to its sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }
}
