/*
 * A base class that turns EventSystem pointer callbacks into NotificationCenter broadcasts. Each
 * broadcast carries a new PointerEvent pairing the event data with this component, so listeners
 * know which object was hit. Down, up and click are sent at once. Enter is delayed by
 * POINTER_ENTER_TIMER in a coroutine, and exit or double click cancels it, so a quick pass over
 * the object sends only an exit. Subclasses add a model field and may override down, up, click and
 * Selected.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENVALIX.ExhibitionHall
{
    public class PointerEvent
    {
        public PointerEventData data;
        public SelectAbility sender;

        public PointerEvent(PointerEventData _data, SelectAbility _sender)
        {
            data = _data;
            sender = _sender;
        }
    }

    public class SelectAbility : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
    {
        public static string POINTER_ENTER_EVENT = "pointer_enter_event";
        public static string POINTER_EXIT_EVENT = "pointer_exit_event";
        public static string POINTER_CLICK_EVENT = "pointer_click_event";
        public static string POINTER_DOWN_EVENT = "pointer_down_event";
        public static string POINTER_UP_EVENT = "pointer_up_event";
        public static string POINTER_DOUBLE_CLICK_EVENT = "pointer_double_click_event";

        public bool isSelected;
        /// <summary>
        /// The delayed enter broadcast sends whatever this field holds when the delay ends, not
        /// necessarily the enter event.
        /// </summary>
        public PointerEvent pointerEvent;
        public Action<bool> OnSelectAction;
        public int clickCount;

        /// <summary>
        /// An empty hook that subclasses may override.
        /// </summary>
        public virtual void Selected(bool isSelected)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            pointerEvent = new PointerEvent(eventData, this);
            NotificationCenter.Instance.SendNotification(POINTER_DOWN_EVENT, pointerEvent);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            pointerEvent = new PointerEvent(eventData, this);
            NotificationCenter.Instance.SendNotification(POINTER_UP_EVENT, pointerEvent);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            pointerEvent = new PointerEvent(eventData, this);
            NotificationCenter.Instance.SendNotification(POINTER_CLICK_EVENT, pointerEvent);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // StopAllCoroutines restarts the delay on a repeated enter. It also stops every other
            // coroutine on this component, including any a subclass started.
            StopAllCoroutines();
            pointerEvent = new PointerEvent(eventData, this);
            StartCoroutine(nameof(SendEnterEvent));
        }

        public IEnumerator SendEnterEvent()
        {
            yield return new WaitForSeconds(ExhibitionHallConst.POINTER_ENTER_TIMER);
            NotificationCenter.Instance.SendNotification(POINTER_ENTER_EVENT, pointerEvent);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Exit cancels a pending enter broadcast before it can fire.
            StopAllCoroutines();
            pointerEvent = new PointerEvent(eventData, this);
            NotificationCenter.Instance.SendNotification(POINTER_EXIT_EVENT, pointerEvent);
        }

        /// <summary>
        /// This is not a callback of any interface implemented here, so it runs only when called
        /// directly.
        /// </summary>
        public void OnPointerDoubleClick(PointerEventData eventData)
        {
            StopAllCoroutines();
            pointerEvent = new PointerEvent(eventData, this);
            NotificationCenter.Instance.SendNotification(POINTER_DOUBLE_CLICK_EVENT, pointerEvent);
        }
    }
}
