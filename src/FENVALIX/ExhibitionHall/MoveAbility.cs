/*
 * Lets the user drag this object's parent across scene geometry with the mouse. Mouse down records
 * the offset between the object and the point under the cursor. Dragging moves the parent to the
 * new hit point plus that offset and reports the parent's local position. Both ignore clicks over
 * UI and do nothing in preview mode. GetHitPoint decides which raycast hit counts as the surface.
 */
using System;
using System.Linq;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class MoveAbility : MonoBehaviour
    {
        public Transform moveTarget;
        Vector3 offset;
        public Action<Vector3> OnMoveAction;
        public Transform parent;

        RaycastHit hitInfo;

        void Start()
        {
        }
        void OnMouseDown()
        {
            if (ExhibitionHallTool.IsClickUI()) { return; }
            if (SlotManager.Mode == ExhibitionMode.Preview) { return; }

            if (GetHitPoint().transform != null)
            {
                // Keeping the offset stops the object jumping so that its pivot sits under the
                // cursor.
                offset = transform.position - GetHitPoint().point;
            }
        }

        void OnMouseDrag()
        {
            if (ExhibitionHallTool.IsClickUI()) { return; }
            if (SlotManager.Mode == ExhibitionMode.Preview) { return; }

            if (GetHitPoint().transform != null)
            {
                // The parent moves, not this object, so transform.parent must not be null.
                transform.parent.position = GetHitPoint().point + offset;
                OnMoveAction?.Invoke(transform.parent.localPosition);
            }
        }

        RaycastHit GetHitPoint()
        {
            var rays = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

            // When the parent's name contains FL_, the surface is the first hit other than this
            // object whose name also contains FL_. RaycastAll gives hits in no set order, so this
            // is not always the nearest.
            if (parent.name.Contains(ExhibitionHallConst.FL_))
            {
                hitInfo = rays.ToList().Find((RaycastHit hit) =>
                {
                    return hit.transform != transform && hit.transform.name.Contains(ExhibitionHallConst.FL_);
                });
            }
            else
            {
                hitInfo = rays.ToList().Find((RaycastHit hit) =>
                {
                    return hit.transform == parent;
                });

                // Find on a list of structs returns a default RaycastHit when nothing matches, so
                // a null collider means no match. The callers test transform for the same reason.
                if (hitInfo.collider == null)
                {
                    // As a fallback, accept a hit on any direct child of parent.
                    hitInfo = rays.ToList().Find((RaycastHit hit) =>
                    {
                        return hit.transform.parent == parent;
                    });
                }
            }

            return hitInfo;
        }
    }
}
