/*
 * A draggable UI handle that moves to the mouse while dragged. It then pushes its x to xNearPoint
 * and its y to yNearPoint so that neighbouring handles stay aligned, and raises OnDragEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/*
 * 物体点的脚本类
 */
public class UICommodityPoint : MonoBehaviour, IDragHandler
{

	[HideInInspector]
	public RectTransform rect;

	public void UpdateNearPosition()
	{
		xNearPoint.UpdatePositionX(transform.position.x);
		yNearPoint.UpdatePositionY(transform.position.y);
	}
	
	[HideInInspector]
	public UICommodityPoint xNearPoint;

	[HideInInspector]
	public UICommodityPoint yNearPoint;

	public System.Action OnDragEvent;
	public void OnDrag(PointerEventData eventData)
	{
		transform.position = Input.mousePosition;
		UpdateNearPosition();
		OnDragEvent?.Invoke();
	}

	public void UpdatePositionX(float x)
	{
		transform.position = new Vector3(x, transform.position.y, 0);
	}

	public void UpdatePositionY(float y)
	{
		transform.position = new Vector3(transform.position.x, y, 0);
	}

	public void Init(Vector2 size)
	{
		if (rect == null)
		{
			rect = GetComponent<RectTransform>();
		}

		// Takes the sign of each local coordinate, so a handle at (-3, 7) with size (100, 50)
		// moves to (-50, 25). A zero coordinate gives NaN.
		float x = transform.localPosition.x / Mathf.Abs(transform.localPosition.x);
		float y = transform.localPosition.y / Mathf.Abs(transform.localPosition.y);

		rect.sizeDelta *= Mathf.Min(size.x, size.y);
		transform.localPosition = new Vector3(size.x * x, size.y * y, 0) * 0.5f;
	}
}
