/*
 * Extends ButtonTriggerComponent with a selected state. A click selects it, or flips it when
 * deselection is allowed, and every paint state picks its selected or idle variant from that flag.
 * SetSelected is the place that changes the state; it repaints to idle, notifies selection
 * listeners with the new value and, only when becoming selected, fires the inherited click
 * callback, all unless silent. Starting a drag on a draggable, interactable toggle selects it too.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Library.Com.QJ.Manager.UI.Components {
	/**
	* @desc : 	When the components element be clicked or touched
	* (1) will active the OnClick Event
	* (2) Has a toggle state to change from different color
	*/
	[RequireComponent(typeof(QJStyleComponent))]
	public class ToggleTriggerComponent : ButtonTriggerComponent {
        /// <summary>
        /// Serialized so the initial selection can be set in the inspector.
        /// </summary>
        [SerializeField] protected bool selected = false;
        UnityAction<bool> m_onSelected;
        private bool m_lastSelected;
        /// <summary>
        /// Defaults to false, so clicks only select and never clear the toggle.
        /// </summary>
        private bool m_canDeselect;

        public bool isSelected => selected;

        public void AddOnSelectedListener (UnityAction<bool> onSelectedListener) {
            if (m_onSelected == null) {
                m_onSelected = onSelectedListener;
            } else {
                m_onSelected += onSelectedListener;
            }
        }

        /// <summary>
        /// Also drops selection listeners, which the base class does not own.
        /// </summary>
        public override void RemoveAllListeners () {
            base.RemoveAllListeners ();
            m_onSelected = null;
        }

        public void SetSelected (bool isSelected, bool isSilent = false) {
            // Returns early when nothing changes, so listeners never fire for a repeated value.
            if (selected == isSelected) {
                return;
            }

            selected = isSelected;
            // Repaints through the overridden TriggerIdleState, which reads the updated selected
            // flag.
            TriggerIdleState (null);

            if (!isSilent) {
                m_onSelected?.Invoke (isSelected);
            }

            // Example: SetSelected(false) calls selection listeners with false but no click;
            // SetSelected(true) calls them with true and then fires the click.
            if (selected && !isSilent) {
                m_onClick?.Invoke ();
            }
        }

        public void SetCanDeselect (bool canDeselect) {
            m_canDeselect = canDeselect;
        }

        //==== Trigger Idle ==========//
        protected override void TriggerIdleState (PointerEventData eventData) {
            if (selected) {
                target.PaintSelected ();
            } else {
                target.PaintIdle ();
            }
        }

        //==== Trigger Hover ==========//
        protected override void TriggerHoverState (PointerEventData eventData) {
            if (selected) {
                target.PaintSelectedHover ();
            } else {
                target.PaintIdleHover ();
            }
        }
        //==== Trigger  Press==========//
        protected override void TriggerPressState (PointerEventData eventData) {
            if (selected) {
                target.PaintSelectedPressed ();
            } else {
                target.PaintIdlePressed ();
            }
        }

        protected override void OnTriggerClicked (PointerEventData eventData) {
            // With m_canDeselect false, clicking a selected toggle asks for true again, which
            // SetSelected ignores.
            SetSelected (m_canDeselect ? !isSelected : true);
        }

        public override void OnBeginDrag (PointerEventData eventData) {
            base.OnBeginDrag (eventData);
            // Selecting on drag start lets a press-and-drag select the toggle like a click.
            if (isDraggable && isInteractable) {
                SetSelected (isSelected: true, isSilent: false);
            }
        }
    }
}
