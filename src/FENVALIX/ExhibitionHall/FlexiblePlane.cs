/*
 * Editable rectangle built from corner handles, midpoint handles and a trigger collider. Init
 * gathers these into one child list that positioning and selection use. When a handle is dragged
 * it calls back into UpdateMidpoints, CalculatePosition and CalculateScale, in that order. Those
 * calls recentre the root on the corners, rescale the collider and report through the change
 * callbacks. Init must run before SetEdgePointPosition, UpdatePosition, Selected or Deselected, or
 * those act on an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENVALIX.ExhibitionHall
{
	public class FlexiblePlane : MonoBehaviour
	{
		[SerializeField]
		private List<FlexiblePlanePoint> cornerPoints = new List<FlexiblePlanePoint>();

		[SerializeField]
		private List<FlexiblePlanePoint> midpoints = new List<FlexiblePlanePoint>();

		/// <summary>
		/// Filled by Init: the trigger collider first, then the corners, then the midpoints.
		/// </summary>
		private List<Transform> childs = new List<Transform>();

		public Transform triggerCollider;

		public Vector2 imageSize = Vector2.one;

		public Action<Vector3> OnPositionChange;

		public Action<Vector3> OnScaleChange;

		public Action<Quaternion> OnRotationChange;

		public void Init()
		{
			childs.Add(triggerCollider);
			childs.AddRange(cornerPoints.ConvertAll((FlexiblePlanePoint x) => x.transform));
			childs.AddRange(midpoints.ConvertAll((FlexiblePlanePoint x) => x.transform));
		}

		public void SetPointLayer(int layer)
		{
			List<Transform> list = new List<Transform>();
			list.AddRange(cornerPoints.ConvertAll((FlexiblePlanePoint x) => x.transform));
			list.AddRange(midpoints.ConvertAll((FlexiblePlanePoint x) => x.transform));
			foreach (Transform item in list)
			{
				item.GetComponent<SpriteRenderer>().sortingOrder = layer;
				// Pushes each handle's collider along z in proportion to the layer, e.g. layer 3
				// gives 3 × LAYER_OFFSET, so higher layers sit in a different depth slice.
				item.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, layer * ExhibitionHallConst.LAYER_OFFSET);
				if (item.transform.childCount <= 0)
				{
					continue;
				}
				// Handles with children also get the sorting order on their child sprites.
				SpriteRenderer[] componentsInChildren = item.GetComponentsInChildren<SpriteRenderer>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].sortingOrder = layer;
					BoxCollider component = item.GetComponent<BoxCollider>();
					if (component != null)
					{
						component.center = component.center.SetZ(layer * ExhibitionHallConst.LAYER_OFFSET);
					}
				}
			}
		}

		public void SetEdgePointPosition(float width, float height)
		{
			foreach (Transform child in childs)
			{
				if (child.GetComponent<FlexiblePlanePoint>() != null)
				{
					child.GetComponent<FlexiblePlanePoint>().UpdateLocalPosition(width, height);
				}
				else
				{
					// Non-handle children have their local x and y scaled; the trigger collider is
					// reset to the origin just after.
					child.localPosition = new Vector3(child.localPosition.x * width, child.localPosition.y * height, 0f);
				}
			}
			triggerCollider.transform.localPosition = Vector3.zero;
			foreach (FlexiblePlanePoint cornerPoint in cornerPoints)
			{
				cornerPoint.UpdatePointScale(width, height);
			}
			foreach (FlexiblePlanePoint midpoint in midpoints)
			{
				midpoint.UpdatePointScale(width, height);
			}
		}

		public void UpdatePosition(Vector3 position)
		{
			// Detaching keeps every child at its world position while the root moves, so only the
			// root's origin shifts.
			foreach (Transform child in childs)
			{
				if (child != base.transform)
				{
					child.SetParent(null);
				}
			}
			base.transform.position = position;
			foreach (Transform child2 in childs)
			{
				child2.SetParent(base.transform);
			}
			OnPositionChange?.Invoke(base.transform.localPosition);
		}

		public void UpdateRotation(Quaternion rotation)
		{
			base.transform.localRotation = rotation;
			OnRotationChange?.Invoke(rotation);
		}

		public List<FlexiblePlanePoint> GetSameXPoints(FlexiblePlanePoint point)
		{
			List<FlexiblePlanePoint> list = new List<FlexiblePlanePoint>();
			foreach (FlexiblePlanePoint cornerPoint in cornerPoints)
			{
				// A corner qualifies when its local x is within 0.0001 of the point's. With
				// corners (-0.5,-0.5), (0.5,-0.5), (0.5,0.5), (-0.5,0.5), corner 0 gets corner 3.
				// A bottom midpoint at (0,-0.5) gets none.
				if (!(cornerPoint.transform == point.transform) && !(Mathf.Abs(cornerPoint.transform.localPosition.x - point.transform.localPosition.x) >= 0.0001f))
				{
					list.Add(cornerPoint);
				}
			}
			return list;
		}

		public List<FlexiblePlanePoint> GetSameYPoints(FlexiblePlanePoint point)
		{
			List<FlexiblePlanePoint> list = new List<FlexiblePlanePoint>();
			foreach (FlexiblePlanePoint cornerPoint in cornerPoints)
			{
				// For that bottom midpoint, corners 0 and 1 match on y, so it later averages to
				// (0,-0.5).
				if (!(cornerPoint.transform == point.transform) && !(Mathf.Abs(cornerPoint.transform.localPosition.y - point.transform.localPosition.y) >= 0.0001f))
				{
					list.Add(cornerPoint);
				}
			}
			return list;
		}

		public void UpdateMidpoints()
		{
			foreach (FlexiblePlanePoint midpoint in midpoints)
			{
				midpoint.UpdateMidPointPos();
			}
		}

		public void CalculatePosition()
		{
			Vector3 zero = Vector3.zero;
			foreach (FlexiblePlanePoint cornerPoint in cornerPoints)
			{
				zero += cornerPoint.transform.localPosition;
			}
			// The collider is placed at the average of the corners. UpdatePosition then moves the
			// root there, leaving the handles and the collider in place.
			triggerCollider.transform.localPosition = zero / cornerPoints.Count;
			UpdatePosition(triggerCollider.transform.position);
		}

		public void CalculateScale()
		{
			// Needs at least four corners, with indices 1 and 3 adjacent to 0. Width 2 over
			// imageSize.x 0.5 gives an x scale of 4.
			float width = Vector3.Distance(cornerPoints[0].transform.position, cornerPoints[1].transform.position);
			float height = Vector3.Distance(cornerPoints[0].transform.position, cornerPoints[3].transform.position);
			Vector3 scale = new Vector3(width / imageSize.x, height / imageSize.y, 1f);
			// Detached while scaled so the new value is applied without a parent; the value is
			// kept in world terms when it is reattached.
			triggerCollider.transform.SetParent(null);
			triggerCollider.localScale = scale;
			triggerCollider.transform.SetParent(base.transform);
			OnScaleChange?.Invoke(scale * 1000f);
			foreach (FlexiblePlanePoint cornerPoint in cornerPoints)
			{
				cornerPoint.UpdatePointScale(width, height);
			}
			foreach (FlexiblePlanePoint midpoint in midpoints)
			{
				midpoint.UpdatePointScale(width, height);
			}
		}

		public void Selected()
		{
			// Handles are shown only in Editor mode.
			if (SlotManager.Mode == ExhibitionMode.Editor)
			{
				foreach (Transform child in childs)
				{
					child.gameObject.SetActive(value: true);
				}
			}
		}

		public void Deselected()
		{
			foreach (Transform child in childs)
			{
				// The trigger collider stays active while the handles are hidden.
				if (child != triggerCollider)
				{
					child.gameObject.SetActive(value: false);
				}
			}
		}

		public void OnDispose()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
