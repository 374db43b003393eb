/*
 * String-keyed event hub. Each event name maps to one multicast Action<object>, so several
 * listeners share a key and all run, in subscription order, synchronously inside SendNotification.
 * Removing the last listener leaves the key mapped to null; HasEvent treats that the same as an
 * absent key, so sending to it does nothing. RemoveEvent and ClearAll drop keys outright.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 事件中心 兼容旧代码
    /// </summary>
    public class NotificationCenter
    {
        private static NotificationCenter instance;
        /// <summary>
        /// Created on first access and shared by every caller afterwards.
        /// </summary>
        public static NotificationCenter Instance => instance ??= new NotificationCenter();

        private Dictionary<string, Action<System.Object>> eventDic = new Dictionary<string, Action<System.Object>>();

        /// <summary>
        /// 添加消息到此中心,只有Object一个参数
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="action"></param>
        public void AddListener(string eventName, Action<System.Object> action)
        {
            // The first listener is stored directly; later ones are combined with +=, so adding
            // the same delegate twice makes it run twice per send.
            if (!eventDic.ContainsKey(eventName))
            {
                eventDic[eventName] = action;
                return;
            }
            eventDic[eventName] += action;
        }

        /// <summary>
        /// 移除指定消息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="action"></param>
        public void RemoveListener(string eventName, Action<System.Object> action)
        {
            if (!eventDic.ContainsKey(eventName) || eventDic[eventName] == null)
            {
                return;
            }

            // Removes one occurrence of the delegate; if it was the only one the value becomes
            // null but the key stays.
            eventDic[eventName] -= action;
        }

        /// <summary>
        /// 移除事件的所有监听
        /// </summary>
        /// <param name="eventName"></param>
        public void RemoveAllListener(string eventName)
        {
            if (!eventDic.ContainsKey(eventName))
            {
                return;
            }
            // Keeps the key but clears every listener, unlike RemoveEvent, which deletes the key.
            eventDic[eventName] = null;
        }

        /// <summary>
        /// 派发消息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="data"></param>
        public void SendNotification(string eventName, System.Object data = null)
        {
            if (HasEvent(eventName))
            {
                // Invokes every listener with the same data object; if one throws, the listeners
                // after it do not run.
                eventDic[eventName].Invoke(data);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="eventName"></param>
        public void RemoveEvent(string eventName)
        {
            if (eventDic.ContainsKey(eventName))
            {
                eventDic.Remove(eventName);
            }
        }

        /// <summary>
        /// 是否存在事件
        /// </summary>
        /// <param name="eventname"></param>
        /// <returns></returns>
        public bool HasEvent(string eventname)
        {
            return eventDic.ContainsKey(eventname) && eventDic[eventname] != null;
        }

        /// <summary>
        /// 清空所有事件
        /// </summary>
        public void ClearAll()
        {
            eventDic.Clear();
        }


        /// <summary>
        /// Event names available as keys for pop-up and tip messages.
        /// </summary>
        public static readonly string POP_MSG = "POP_MSG";
        public static readonly string TIP_MSG = "TIP_MSG";
    }
}
