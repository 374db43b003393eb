/*
 * Drags this object with EventSystem drag events while keeping its depth from the main camera.
 * Begin drag stores the object's screen-space depth and its world offset from the cursor. Each
 * drag step projects the cursor at that depth, adds the offset, moves the object, broadcasts
 * POINT_MOVE_EVENT with the transform and reports the new world position. Both steps act only
 * while the left button is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENVALIX.ExhibitionHall
{
    public class PointMoveAbility : MonoBehaviour, IDragHandler, IBeginDragHandler
    {
        public static string POINT_MOVE_EVENT = "point_move_event";
        public System.Action<Vector3> OnMoveAction;

        private Vector3 screenSpace;
        private Vector3 offset;

        public void OnDrag(PointerEventData eventData)
        {
            if (!Input.GetMouseButton(0)) { return; }

            // Reusing the stored z keeps the object on a plane parallel to the camera at its
            // starting depth.
            var cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
            var cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;

            transform.position = cursorPosition;
            NotificationCenter.Instance.SendNotification(POINT_MOVE_EVENT, transform);
            OnMoveAction?.Invoke(transform.position);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!Input.GetMouseButton(0)) { return; }
            screenSpace = Camera.main.WorldToScreenPoint(transform.position);
            offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
            Debug.Log(string.Format("onMouseDown:{0}", offset));
        }
    }
}
