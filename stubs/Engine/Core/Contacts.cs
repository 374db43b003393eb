// Part of the engine stand-in: the messages Unity derives from physics and the mouse, worked out each frame from the
// colliders' world boxes and the fed input: OnTriggerEnter/Exit (a CharacterController's box meeting a trigger's box)
// and OnMouseDown/Drag/Up/UpAsButton (the collider under the mouse, cast from Camera.main).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Contacts
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static GameObject pressed;

        internal static void Reset() { touching.Clear(); pressed = null; }

        static bool Live(Collider c) => !Object.IsNull(c) && c.m_Enabled && c.gameObject.activeInHierarchy;

        internal static void Triggers()
        {
            var colliders = EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList();
            var movers = colliders.OfType<CharacterController>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Only a CharacterController is tested against trigger colliders, by overlap of their
            // world bounds boxes. Unity tests the real shapes, also raises trigger messages for
            // bodies with a Rigidbody, and sends OnTriggerStay each physics step, which this stub
            // never sends.
            if (movers.Count > 0)
                foreach (var t in colliders.Where(c => c.isTrigger))
                    foreach (var m in movers)
                        if (m != t && m.bounds.Intersects(t.bounds)) now.Add((m, t));
            foreach (var (m, t) in now.Where(p => !touching.Contains(p)).ToList())
            {
                t.gameObject.SendMessage("OnTriggerEnter", m, SendMessageOptions.DontRequireReceiver);
                m.gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var (m, t) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (Live(t)) t.gameObject.SendMessage("OnTriggerExit", m, SendMessageOptions.DontRequireReceiver);
                if (Live(m)) m.gameObject.SendMessage("OnTriggerExit", t, SendMessageOptions.DontRequireReceiver);
            }
            touching = now;
        }

        internal static void Mouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera cam = Camera.main;
                pressed = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane, cam.cullingMask)
                    ? hit.collider.gameObject : null;
                pressed?.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (pressed != null && Input.GetMouseButton(0)) pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (pressed != null && Input.GetMouseButtonUp(0))
            {
                GameObject target = pressed;
                pressed = null;
                if (!target) return;
                target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                Camera cam = Camera.main;
                if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) && hit.collider.gameObject == target)
                    target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
