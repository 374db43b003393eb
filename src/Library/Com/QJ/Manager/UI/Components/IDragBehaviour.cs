/*
 * Drag contract built on Unity's begin-drag, drag and end-drag handlers, adding a target
 * GameObject setter and an enable hook.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Library.Com.QJ.Manager.UI.Components
{
    public interface IDragBehaviour : IBeginDragHandler, IEventSystemHandler, IEndDragHandler, IDragHandler
    {
        void SetDragTarget(GameObject target);
        void OnDragEnabled();
    }
}
