/*
 * Lets an image be zoomed toward the mouse and eased back to its rest state. The pointer enter and
 * exit handlers track whether the mouse is over it, and OnScroll only raises the scroll event;
 * ScrollEvent does the work and returns at once unless the mouse is over the image. Scrolling with
 * a negative wheel value enlarges the image by 0.1 and moves the pivot and position toward the
 * mouse, while a positive value runs one step of ResetImage.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
	public class ImageItemBtn : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IScrollHandler
	{
		public static readonly string PrefabName = "Items/ImageItemBtn";
		public RectTransform rectTra;
		/// <summary>
		/// Set by pointer enter and cleared by exit; ScrollEvent does nothing while it is false.
		/// </summary>
		private bool isEnter = false;

		public UnityEngine.Events.UnityEvent scroll = new UnityEngine.Events.UnityEvent();

		public void OnPointerEnter(PointerEventData eventData)
		{
			isEnter = true;
		}


		public void OnPointerExit(PointerEventData eventData)
		{
			isEnter = false;
		}
		
		public void UnLoad()
		{
			PoolManager.Instance.UnLoadItem(gameObject, true);
		}



		/// <summary>
		/// Offsets measure the mouse from this object's position less half the screen; with a 1920
		/// wide screen, mouse x 1160 and position x 0 give 1160 - 0 - 960 = 200, and on a rect 400
		/// wide at scale 1 the pivot shifts by 200 / 400 / 1 = 0.5.
		/// </summary>
		public void ScrollEvent()
		{
			if (isEnter == false)
			{
				return;
			}

			var _mouseOffsetX = Input.mousePosition.x - transform.position.x - Screen.width / 2f;
			var _mouseOffsetY = Input.mousePosition.y - transform.position.y - Screen.height / 2f;
			var _pivotOffsetX = _mouseOffsetX / rectTra.rect.width / transform.localScale.x;
			var _pivotOffsetY = _mouseOffsetY / rectTra.rect.height / transform.localScale.y;

			if (Input.GetAxis("Mouse ScrollWheel") < 0)
			{
				transform.localScale += Vector3.one * 0.1f;
				rectTra.pivot += new Vector2(_pivotOffsetX, _pivotOffsetY);
				transform.position += new Vector3(_mouseOffsetX, _mouseOffsetY);
			}
			else if (Input.GetAxis("Mouse ScrollWheel") > 0)
			{
				ResetImage();
			}
		}

		/// <summary>
		/// Only raises the scroll event, so the zoom runs through whatever listeners are attached
		/// to it.
		/// </summary>
		public void OnScroll(PointerEventData eventData)
		{
			scroll.Invoke();
		}

		/// <summary>
		/// Each call is one step: scale drops by 0.1 only while scale x exceeds 1.1, local position
		/// moves up to 50 units toward zero while more than 2 away, and the pivot moves a tenth of
		/// the way toward the centre until within 0.02, then snaps to 0.5, 0.5.
		/// </summary>
		public void ResetImage()
		{
			if (rectTra.localScale.x > Vector3.one.x * 1.1f)
			{
				rectTra.localScale -= Vector3.one * 0.1f;
			}


			Debug.Log(Vector3.Distance(rectTra.localPosition, Vector3.zero));
			if (Vector3.Distance(rectTra.localPosition, Vector3.zero) > 2)
			{
				rectTra.localPosition = Vector3.MoveTowards(rectTra.localPosition, Vector3.zero, 50f);
			}

			if (Vector3.Distance(rectTra.pivot, Vector2.one * 0.5f) > 0.02f)
			{
				rectTra.pivot = Vector2.Lerp(rectTra.pivot, Vector2.one * 0.5f, 0.1f);
			}
			else
			{
				rectTra.pivot = Vector2.one * 0.5f;
			}
		}
	}
}
