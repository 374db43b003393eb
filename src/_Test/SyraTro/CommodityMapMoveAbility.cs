/*
 * A drag handler that moves its parent (the map rectangle) by the pointer delta, clamps it inside
 * the grandparent's rect through ExhibitionHallHelper, and then raises OnMove so listeners such as
 * CommodityMap push the new position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class CommodityMapMoveAbility : MonoBehaviour, IDragHandler
    {
        private RectTransform parentRect;
        private RectTransform childRect;
        public System.Action OnMove;

        void Start()
        {
            // The grandparent rect is the boundary the dragged parent is clamped into.
            parentRect = transform.parent.parent.GetComponent<RectTransform>(); 
            childRect = transform.GetComponent<RectTransform>();
        }

        void Update()
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            this.transform.parent.position += new Vector3(eventData.delta.x, eventData.delta.y, 0);
            transform.parent.localPosition = Singleton<ExhibitionHallHelper>.Instance.ClampPosInParentRect(parentRect, childRect, transform.parent.localPosition);
            OnMove?.Invoke();
        }
    }
}
