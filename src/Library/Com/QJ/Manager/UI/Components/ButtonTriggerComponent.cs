using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Library.Com.QJ.Manager.UI.Components {
	/**
	* @desc : 	When the components element be pressed, hovered or clicked
	* (1) isPressed stays true from pointer down to pointer up, so a view can act every frame it is held
	* (2) a click actives the OnClick Event
	* (3) each state is painted by the QJStyleComponent on the same object
	*/
	public class ButtonTriggerComponent : AInteractableTriggerComponent, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IBeginDragHandler {
		[SerializeField] protected bool draggable = false;
		protected UnityAction m_onClick;
		protected QJStyleComponent target;
		private bool m_isHovered;

		public bool isPressed { get; private set; }
		public bool isDraggable => draggable;

		protected virtual void Awake () {
			target = GetComponent<QJStyleComponent> ();
		}

		protected virtual void OnEnable () {
			TriggerIdleState (null);
		}

		/// <summary>
		/// A hidden button is no longer held, so a view stops acting on it.
		/// </summary>
		protected virtual void OnDisable () {
			isPressed = false;
			m_isHovered = false;
		}

		public void AddOnClickListener (UnityAction onClickListener) {
			m_onClick += onClickListener;
		}

		public virtual void RemoveAllListeners () {
			m_onClick = null;
		}

		public void OnPointerEnter (PointerEventData eventData) {
			m_isHovered = true;
			if (isInteractable && !isPressed) {
				TriggerHoverState (eventData);
			}
		}

		public void OnPointerExit (PointerEventData eventData) {
			m_isHovered = false;
			if (isInteractable && !isPressed) {
				TriggerIdleState (eventData);
			}
		}

		public void OnPointerDown (PointerEventData eventData) {
			if (!isInteractable) {
				return;
			}
			isPressed = true;
			TriggerPressState (eventData);
		}

		public void OnPointerUp (PointerEventData eventData) {
			if (!isPressed) {
				return;
			}
			isPressed = false;
			if (m_isHovered) {
				TriggerHoverState (eventData);
			} else {
				TriggerIdleState (eventData);
			}
		}

		public void OnPointerClick (PointerEventData eventData) {
			if (isInteractable) {
				OnTriggerClicked (eventData);
			}
		}

		public virtual void OnBeginDrag (PointerEventData eventData) {
		}

		//==== Trigger Idle ==========//
		protected virtual void TriggerIdleState (PointerEventData eventData) {
			if (target != null) {
				target.PaintIdle ();
			}
		}

		//==== Trigger Hover ==========//
		protected virtual void TriggerHoverState (PointerEventData eventData) {
			if (target != null) {
				target.PaintIdleHover ();
			}
		}

		//==== Trigger  Press==========//
		protected virtual void TriggerPressState (PointerEventData eventData) {
			if (target != null) {
				target.PaintIdlePressed ();
			}
		}

		protected virtual void OnTriggerClicked (PointerEventData eventData) {
			m_onClick?.Invoke ();
		}
	}
}
