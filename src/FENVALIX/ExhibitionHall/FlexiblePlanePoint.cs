/*
 * Drag handle for a FlexiblePlane. On Start it finds its parent plane and caches the corners that
 * share its local x or y. While dragged it follows the cursor at its own screen depth. It drags
 * the aligned corners along so the shape stays a rectangle, then asks the plane to refresh
 * midpoints, position and scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENVALIX.ExhibitionHall
{
	public class FlexiblePlanePoint : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler
	{
		public ZoomPointType pointType;

		[HideInInspector]
		public List<FlexiblePlanePoint> xPoints = new List<FlexiblePlanePoint>();

		[HideInInspector]
		public List<FlexiblePlanePoint> yPoints = new List<FlexiblePlanePoint>();

		private FlexiblePlane plane;

		private Vector2 originLocalPos;

		private Vector3 screenSpace;

		private Vector3 offset;

		private void Start()
		{
			// Alignment is captured once here; dragging keeps it true because aligned corners move
			// together.
			plane = GetComponentInParent<FlexiblePlane>();
			xPoints = plane.GetSameXPoints(this);
			yPoints = plane.GetSameYPoints(this);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			screenSpace = Camera.main.WorldToScreenPoint(base.transform.position);
			// The grab offset keeps the handle from jumping its centre to the cursor when a drag
			// starts.
			offset = base.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!ExhibitionHallTool.IsClickUI())
			{
				Vector3 screenPos = Camera.main.WorldToScreenPoint(base.transform.position);
				Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPos.z);
				base.transform.position = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
				// Flattened to the plane's local z 0, so camera depth never leaks into the shape.
				base.transform.localPosition = base.transform.localPosition.SetZ(0f);
				foreach (FlexiblePlanePoint xPoint in xPoints)
				{
					// Dragging corner 0 from (-0.5,-0.5) to (-0.7,-0.6) moves corner 3's x to -0.7
					// and corner 1's y to -0.6.
					xPoint.transform.localPosition = new Vector3(base.transform.localPosition.x, xPoint.transform.localPosition.y, 0f);
				}
				foreach (FlexiblePlanePoint yPoint in yPoints)
				{
					yPoint.transform.localPosition = new Vector3(yPoint.transform.localPosition.x, base.transform.localPosition.y, 0f);
				}
				plane.UpdateMidpoints();
				plane.CalculatePosition();
				plane.CalculateScale();
			}
		}

		public void UpdateMidPointPos()
		{
			// A midpoint sits halfway between the corners it shares a coordinate with.
			if (xPoints.Count > 0)
			{
				base.transform.localPosition = CalMidPos(xPoints);
			}
			else if (yPoints.Count > 0)
			{
				base.transform.localPosition = CalMidPos(yPoints);
			}
		}

		private Vector3 CalMidPos(List<FlexiblePlanePoint> list)
		{
			Vector3 zero = Vector3.zero;
			foreach (FlexiblePlanePoint item in list)
			{
				zero += item.transform.localPosition;
			}
			return zero / list.Count;
		}

		public void UpdateLocalPosition(float width, float height)
		{
			// The first call saves the current layout as the unit origin. Because zero means not
			// yet saved, a handle exactly at (0,0) re-saves on every call.
			if (originLocalPos == Vector2.zero)
			{
				originLocalPos = base.transform.localPosition;
			}
			// Origin (0.5,-0.5) with width 4 and height 2 gives (2,-1,0).
			base.transform.localPosition = new Vector3(width * originLocalPos.x, height * originLocalPos.y);
		}

		public void UpdatePointScale(float width, float height)
		{
			// Uses the smaller side, so width 4 and height 2 give a uniform scale of 2.
			float size = Mathf.Min(width, height);
			base.transform.localScale = new Vector3(size, size, 1f);
		}
	}
}
