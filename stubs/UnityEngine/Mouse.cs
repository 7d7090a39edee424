// Stand-in for the Unity engine (not the engine): OnMouse* messages to the collider under the pointer.
using System;

namespace UnityEngine
{
    internal static class Mouse
    {
        static GameObject hovered, pressedOn;

        internal static void Reset() { hovered = pressedOn = null; }

        // The nearest (smallest z) enabled collider on an active scene object; ties go to the newest.
        static GameObject Under(Vector3 p)
        {
            GameObject best = null;
            float bestZ = 0;
            int bestId = 0;
            foreach (Component c in World.components.ToArray())
            {
                bool hit = c is Collider2D c2 ? c2.OverlapPoint(p)
                    : c is Collider c3 && c3.enabled && p.x >= c3.bounds.min.x && p.x <= c3.bounds.max.x && p.y >= c3.bounds.min.y && p.y <= c3.bounds.max.y;
                if (!hit || !c.gameObject.IsLive) continue;
                float z = c.transform.position.z;
                if (best == null || z < bestZ || (z == bestZ && c.id > bestId)) { best = c.gameObject; bestZ = z; bestId = c.id; }
            }
            return best;
        }

        static void Tell(GameObject g, string message)
        {
            if (g == null) return;
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && g.activeInHierarchy) Messages.Send(m, message);
        }

        internal static void Send()
        {
            // The pointer's screen position is tested directly against world-space collider
            // bounds, with 3D colliders checked only by x and y, whereas Unity casts a ray from
            // the camera through the pointer.
            GameObject now = Under(Input.mousePosition);
            if (now != hovered)
            {
                Tell(hovered, "OnMouseExit");
                hovered = now;
                Tell(hovered, "OnMouseEnter");
            }
            Tell(hovered, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && hovered != null) { pressedOn = hovered; Tell(pressedOn, "OnMouseDown"); }
            if (Input.GetMouseButtonUp(0) && pressedOn != null)
            {
                GameObject g = pressedOn;
                pressedOn = null;
                Tell(g, "OnMouseUp");
                if (g == hovered) Tell(g, "OnMouseUpAsButton");
            }
        }
    }
}
