// Stand-in for the Unity engine (not the engine): UI Canvas.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }
}
