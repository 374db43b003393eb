/*
 * Drags an enlarged copy of a chosen UI object. SetDragTarget picks the object and OnDragEnabled
 * creates the clone. OnDrag then moves the clone with the pointer and raises onDrag, and OnEndDrag
 * raises onEndDrag before destroying the clone and forgetting the target. The calls are expected
 * in that order, and SetDragTarget must be called again before each new drag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Library.Com.QJ.Manager.UI.Components
{
    public class QJDragBehaviour : IDragBehaviour
    {

        private Canvas m_dragCanvas;
        private GameObject m_target;
        private GameObject m_clone;
        /// <summary>
        /// A cached null check on the target; every handler does nothing while this is false.
        /// </summary>
        private bool m_hasTarget;

        public event UnityAction<PointerEventData> onBeginDrag;
        public event UnityAction<PointerEventData> onDrag;
        public event UnityAction<PointerEventData> onEndDrag;

        public QJDragBehaviour(Canvas dragCanvas = null)
        {
            m_dragCanvas = dragCanvas;
        }

        public void SetDragTarget(GameObject target)
        {
            m_target = target;
            m_hasTarget = m_target != null;
        }

        public void OnDragEnabled()
        {
            if (m_hasTarget)
            {
                // Without a drag canvas, the clone is placed beside the original under the same
                // parent.
                m_clone = GameObject.Instantiate(m_target, m_dragCanvas?.transform ?? m_target.transform.parent);
                if (m_dragCanvas != null)
                {
                    var layout = m_clone.GetComponent<LayoutElement>();
                    if (layout == null)
                    {
                        layout = m_clone.AddComponent<LayoutElement>();
                    }
                    // The clone is taken out of layout so layout groups do not move it. It is then
                    // centred, given the original's size, scaled by 1.2 and placed at the mouse.
                    layout.ignoreLayout = true;
                    var pivot = new Vector2(.5f, .5f);
                    var rect = m_clone.GetComponent<RectTransform>();
                    rect.pivot = pivot;
                    rect.anchorMin = pivot;
                    rect.anchorMax = pivot;
                    rect.sizeDelta = m_target.GetComponent<RectTransform>().rect.size;
                    rect.localScale = Vector3.one * 1.2f;
                    rect.position = Input.mousePosition;
                }
                var group = m_clone.AddComponent<CanvasGroup>();
                group.ignoreParentGroups = true;
                // Raycasts pass through the clone, so objects under the pointer still get events
                // during the drag, and parent CanvasGroups no longer affect the clone.
                group.blocksRaycasts = false;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (m_hasTarget)
            {
                onBeginDrag?.Invoke(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_hasTarget)
            {
                // This relies on OnDragEnabled having already created m_clone.
                m_clone.transform.position = eventData.position;
                onDrag?.Invoke(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_hasTarget)
            {
                // Listeners run before cleanup, and afterwards the behaviour is inactive until a
                // new target is set.
                onEndDrag?.Invoke(eventData);
                GameObject.Destroy(m_clone);
                m_clone = null;
                m_target = null;
                m_hasTarget = false;
            }
        }
    }
}
