// Stand-in for the Unity engine (not the engine): Camera (orthographic, screen point == world point) and Ray.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(pos, Vector3.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
}
