/*
 * Adds, removes and clears Unity EventTrigger entries on a GameObject, creating the EventTrigger
 * component on the first add.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    public class EventTriggerHelper
    {
        public static void AddTrigger(GameObject obj, EventTriggerType type, UnityEngine.Events.UnityAction<BaseEventData> action)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = obj.AddComponent<EventTrigger>();
            }
            
            // An empty entry list is replaced with a new one before appending.
            if (trigger.triggers.Count == 0)
            {
                trigger.triggers = new List<EventTrigger.Entry>();
            }
            
            
            // Each call appends a separate entry, so adding the same event type twice makes both
            // callbacks fire.
            UnityEngine.Events.UnityAction<BaseEventData> cb = action.Invoke;
            EventTrigger.Entry pressEvent = new EventTrigger.Entry();
            pressEvent.eventID = type;
            pressEvent.callback.AddListener(cb);
            trigger.triggers.Add(pressEvent);
        }

        /// <summary>
        /// Drops every entry of the given type at once, and returns without effect when the object
        /// has no EventTrigger.
        /// </summary>
        public static void RemoveTrigger(GameObject obj, EventTriggerType type)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                return;
            }

            trigger.triggers.RemoveAll(item => item.eventID == type);
        }

        public static void ClearTrigger(GameObject obj)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                return;
            }

            trigger.triggers.Clear();
        }
    }
}
