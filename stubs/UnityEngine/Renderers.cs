// Stand-in for the Unity engine (not the engine): Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer { }
}
