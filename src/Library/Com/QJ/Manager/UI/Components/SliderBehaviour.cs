/*
 * Passes drag events on to a parent Slider so that dragging moves its value; with a null parent,
 * OnDrag does nothing.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Library.Com.QJ.Manager.UI.Components
{
    public class SliderBehaviour : IDragHandler
    {
        private Slider m_parentSlider;

        public SliderBehaviour(Slider parent)
        {
            m_parentSlider = parent;
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_parentSlider?.OnDrag(eventData);
        }
    }
}
