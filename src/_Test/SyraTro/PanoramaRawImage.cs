/*
 * Forwards every drag on its object to the callback given to Init; drags before Init are dropped,
 * and a later Init replaces the earlier callback.
 */
using System;
using UnityEngine.EventSystems;
using FENVALIX;
using UnityEngine;

namespace _Test.SyraTro
{
    //全景设置：全景旋转后，根据移动方向和数量，设置副全景图相同的移动
    public class PanoramaRawImage : MonoBehaviour, IDragHandler
    {
        private Action<PointerEventData> action;

        public void OnDrag(PointerEventData eventData)
        {
            action?.Invoke(eventData);
        }

        public void Init(Action<PointerEventData> action)
        {
            this.action = action;
        }
    }
}
