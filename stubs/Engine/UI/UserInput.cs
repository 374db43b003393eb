// Stand-in for the engine's input module (StandaloneInputModule): the start and the tests act as the user on a given object, and the events reach the handlers the engine would call.
using System;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UserInput
    {
        /// <summary>Id of the pointer the events carry: 0 is the first finger, as on the phone the program runs on; -1 is the left mouse button (the Windows editor).</summary>
        public static int pointerId = 0;

        static PointerEventData s_Pressed;
        static GameObject s_Hovered;

        static UserInput() { EngineLoop.OnReset += () => { s_Pressed = null; s_Hovered = null; }; }

        static EventSystem System
        {
            get
            {
                var es = EventSystem.current;
                if (es == null) es = EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return es;
            }
        }

        /// <summary>Calls every active handler of type T on the object (the engine's ExecuteEvents.Execute); a handler's exception is logged.</summary>
        internal static bool Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null) return false;
            bool any = false;
            foreach (var h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                any = true;
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return any;
        }

        /// <summary>The object itself or its nearest ancestor with an active handler of type T.</summary>
        static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (var h in t.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static GameObject SendUp<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            var target = Handler<T>(go);
            Send(target, call);
            return target;
        }

        /// <summary>The object the pointer meets: a UI object itself, or for a 3D object the collider on it or below it;
        /// none for a hidden object (inactive, or scaled to nothing, e.g. a control the code hides with scale 0).</summary>
        static GameObject HitTarget(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !CanvasGroup.Allows(go.transform, true)) return null;
            Vector3 scale = go.transform.lossyScale;
            if (scale.x == 0 || scale.y == 0) return null;
            if (go.transform is RectTransform) return go;
            foreach (var c in go.GetComponentsInChildren<Collider>())
                if (c.enabled) return c.gameObject;
            return null;
        }

        static PointerEventData NewEvent(GameObject target)
        {
            var e = new PointerEventData(System) { pointerId = pointerId, button = PointerEventData.InputButton.Left };
            var hit = new RaycastResult { gameObject = target };
            if (target.transform is RectTransform rt)
            {
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                hit.worldPosition = (corners[0] + corners[2]) * 0.5f;
                hit.worldNormal = rt.rotation * Vector3.back;
                e.position = hit.worldPosition;
            }
            else
            {
                var col = target.GetComponent<Collider>();
                hit.worldPosition = col.bounds.center;
                var cam = Camera.main;
                if (cam != null)
                {
                    e.position = cam.WorldToScreenPoint(hit.worldPosition);
                    var ray = cam.ScreenPointToRay(e.position);
                    hit.worldNormal = -ray.direction;
                    if (Physics.Raycast(ray, out var rh) && rh.collider == col) { hit.worldPosition = rh.point; hit.worldNormal = rh.normal; }
                }
            }
            e.pointerCurrentRaycast = hit;
            Input.FeedMousePosition(e.position);
            return e;
        }

        /// <summary>The pointer moves onto the object: exits go to the objects it left, enters to each object from it up to the part both share.</summary>
        public static bool Enter(GameObject go)
        {
            var target = HitTarget(go);
            if (target == null) return false;
            Hover(target, NewEvent(target));
            return true;
        }

        /// <summary>The pointer leaves the object (and everything it hovered).</summary>
        public static bool Exit(GameObject go)
        {
            var target = HitTarget(go);
            if (target == null || s_Hovered == null) return false;
            Hover(null, NewEvent(target));
            return true;
        }

        static void Hover(GameObject target, PointerEventData e)
        {
            if (s_Hovered == target) return;
            Transform common = null;
            for (var t = s_Hovered == null ? null : s_Hovered.transform; t != null && common == null; t = t.parent)
                if (target != null && target.transform.IsChildOf(t)) common = t;
            for (var t = s_Hovered == null ? null : s_Hovered.transform; t != null && t != common; t = t.parent)
                Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e));
            s_Hovered = target;
            for (var t = target == null ? null : target.transform; t != null && t != common; t = t.parent)
                Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
        }

        /// <summary>Press on the object: a selection elsewhere is dropped, the nearest down handler gets OnPointerDown.</summary>
        public static bool Down(GameObject go)
        {
            var target = HitTarget(go);
            if (target == null) return false;
            var e = s_Pressed = NewEvent(target);
            e.eligibleForClick = true;
            e.pressPosition = e.position;
            e.pointerPressRaycast = e.pointerCurrentRaycast;
            if (Handler<ISelectHandler>(target) != System.currentSelectedGameObject) System.SetSelectedGameObject(null, e);
            var pressed = SendUp<IPointerDownHandler>(target, h => h.OnPointerDown(e));
            e.pointerClick = Handler<IPointerClickHandler>(target);
            e.pointerPress = pressed ?? e.pointerClick;
            e.pointerDrag = Handler<IDragHandler>(target);
            return e.pointerPress != null || e.pointerDrag != null;
        }

        /// <summary>Release over the object: OnPointerUp to the pressed one, OnPointerClick if the press was on the same click handler, OnEndDrag after a drag.</summary>
        public static bool Up(GameObject go)
        {
            var e = s_Pressed;
            if (e == null) return false;
            s_Pressed = null;
            var target = HitTarget(go);
            Send<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            var click = target == null ? null : Handler<IPointerClickHandler>(target);
            bool clicked = e.eligibleForClick && click != null && e.pointerClick == click;
            if (clicked) Send<IPointerClickHandler>(click, h => h.OnPointerClick(e));
            if (e.dragging) Send<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.eligibleForClick = e.dragging = false;
            e.pointerPress = e.pointerDrag = null;
            return clicked;
        }

        /// <summary>A press and release on the object; true if a click handler got it.</summary>
        public static bool Click(GameObject go)
        {
            Down(go);
            return Up(go);
        }

        /// <summary>Press on the object, move by delta (screen pixels), release: begin-drag, drag and end-drag go to the nearest drag handler; a press elsewhere loses its click.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            Down(go);
            var e = s_Pressed;
            if (e == null) return false;
            bool dragged = false;
            if (e.pointerDrag != null)
            {
                e.delta = delta;
                e.position += delta;
                Input.FeedMousePosition(e.position);
                int threshold = System.pixelDragThreshold;
                if ((e.position - e.pressPosition).sqrMagnitude >= threshold * threshold)
                {
                    Send<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                    e.dragging = dragged = true;
                    if (e.pointerPress != e.pointerDrag)
                    {
                        Send<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                        e.eligibleForClick = false;
                        e.pointerPress = null;
                    }
                    Send<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
                }
            }
            Up(go);
            return dragged;
        }

        /// <summary>A scroll wheel turn over the object, to the nearest scroll handler.</summary>
        public static bool Scroll(GameObject go, Vector2 delta)
        {
            var target = HitTarget(go);
            if (target == null) return false;
            var e = NewEvent(target);
            e.scrollDelta = delta;
            return SendUp<IScrollHandler>(target, h => h.OnScroll(e)) != null;
        }

        /// <summary>Clicks into an InputField or TMP_InputField, sets its text (onValueChanged) and leaves it (onEndEdit).</summary>
        public static bool Type(GameObject go, string text)
        {
            if (HitTarget(go) == null) return false;
            var field = go.GetComponent<InputField>();
            var tmp = go.GetComponent<TMP_InputField>();
            Selectable input = field != null ? (Selectable)field : tmp;
            if (input == null || !input.IsActive() || !input.IsInteractable()) return false;
            Click(go);
            if (System.currentSelectedGameObject != go) System.SetSelectedGameObject(go);
            if (field != null) field.text = text; else tmp.text = text;
            System.SetSelectedGameObject(null);
            return true;
        }
    }
}
