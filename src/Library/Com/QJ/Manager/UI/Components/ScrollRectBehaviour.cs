/*
 * Forwards begin, drag and end-drag events to a parent ScrollRect, so dragging this element
 * scrolls the surrounding view; with a null parent, every call does nothing. It creates no clone,
 * so OnDragEnabled and SetDragTarget are left empty.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Library.Com.QJ.Manager.UI.Components
{
    public class ScrollRectBehaviour : IDragBehaviour
    {
        private ScrollRect m_parentScrollRect;

        public ScrollRectBehaviour(ScrollRect parent)
        {
            m_parentScrollRect = parent;
        }

        public void OnDragEnabled()
        {
            
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_parentScrollRect?.OnBeginDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_parentScrollRect?.OnEndDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_parentScrollRect?.OnDrag(eventData);
        }

        public void SetDragTarget(UnityEngine.GameObject target)
        {
        }
    }
}
