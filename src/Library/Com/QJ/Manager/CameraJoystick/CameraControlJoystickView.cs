/*
 * Serves as the camera joystick panel. It holds serialized buttons, two auto-rotate switches and a
 * height slider, and turns their state into calls on CameraControlJoystickController.
 * InjectController subscribes private events once. Update then polls the hold-style buttons each
 * frame while the primary mouse button is down, firing at most one per frame in a fixed priority
 * order. It also fires the auto-rotate event every frame while either switch is selected. Compass
 * and reset buttons instead go through click listeners registered in Start, which passes the
 * events' current delegates. InjectController must therefore run before Start for those buttons to
 * reach the controller; the controller's Init does so right after instantiation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FENVALIX.CameraController;
using Library.Com.QJ.Manager.UI.Components;

namespace Library.Com.QJ.Manager.CameraJoystick {
	/**
	 * @desc : 	Camera Control Joystick UI View
	 */
	public class CameraControlJoystickView : MonoBehaviour {
		/// <summary>
		/// The joystick controller loads the prefab from Resources by this name.
		/// </summary>
		public const string NAME = "CameraControlJoystickView";
		//==== MonoBehaviour ==========//
		[Header ("Buttons")]
		[SerializeField] private ButtonTriggerComponent btnZoom3DPlus;
		[SerializeField] private ButtonTriggerComponent btnZoom3DMinus;
		[SerializeField] private ButtonTriggerComponent btnRotateLeft;
		[SerializeField] private ButtonTriggerComponent btnRotateRight;
		[SerializeField] private ButtonTriggerComponent btnMoveUp;
		[SerializeField] private ButtonTriggerComponent btnMoveDown;
		[SerializeField] private ButtonTriggerComponent btnMoveNormalForward;
		[SerializeField] private ButtonTriggerComponent btnMoveFastForward;
		[SerializeField] private ButtonTriggerComponent btnMoveNormalBackward;
		[SerializeField] private ButtonTriggerComponent btnMoveFastBackward;
		[SerializeField] private ButtonTriggerComponent btnMoveNormalLeft;
		[SerializeField] private ButtonTriggerComponent btnMoveFastLeft;
		[SerializeField] private ButtonTriggerComponent btnMoveNormalRight;
		[SerializeField] private ButtonTriggerComponent btnMoveFastRight;
		[SerializeField] private ButtonTriggerComponent btnNorthDirection;
		[SerializeField] private ButtonTriggerComponent btnSouthDirection;
		[SerializeField] private ButtonTriggerComponent btnEastDirection;
		[SerializeField] private ButtonTriggerComponent btnWestDirection;
		[SerializeField] private ButtonTriggerComponent btnResetCamera;
		[Header ("Switch")]
		[SerializeField] private SwitchTriggerComponent switchAutoRotateCW;
		[SerializeField] private SwitchTriggerComponent switchAutoRotateAntiCW;

		[Header ("Slider")]
		[SerializeField] private Slider sliderCameraIcon;
		const float TWEEN_SCALE_TARGET = 0.7f;
		/// <summary>
		/// Guards against a second injection, which would double every handler.
		/// </summary>
		bool m_isCtrlInjected;

		#region Action
		event UnityAction mOnBtnZoom3DPlusClick;
		event UnityAction mOnBtnZoom3DMinusClick;
		event UnityAction mOnBtnRotateLeftClick;
		event UnityAction mOnBtnRotateRightClick;
		event UnityAction mOnBtnMoveUpClick;
		event UnityAction mOnBtnMoveDownClick;
		event UnityAction mOnBtnMoveNormalForwardClick;
		event UnityAction mOnBtnMoveNormalBackwardClick;
		event UnityAction mOnBtnMoveNormalLeftClick;
		event UnityAction mOnBtnMoveNormalRightClick;
		event UnityAction mOnBtnMoveFastForwardClick;
		event UnityAction mOnBtnMoveFastBackwardClick;
		event UnityAction mOnBtnMoveFastLeftClick;
		event UnityAction mOnBtnMoveFastRightClick;
		/// <summary>
		/// Carries true when the anti-clockwise switch is selected; that value goes straight to
		/// RotateLeft, so anti-clockwise maps to the counter-clockwise trigger.
		/// </summary>
		event UnityAction<bool> mOnSwitchAutoRotateSelect;
		event UnityAction mOnBtnNorthDirectionClick;
		event UnityAction mOnBtnSouthDirectionClick;
		event UnityAction mOnBtnEastDirectionClick;
		event UnityAction mOnBtnWestDirectionClick;
		event UnityAction mOnBtnResetCameraClick;
		#endregion

		private void Awake () {
		}

		private void Start () {
			// Passes the delegate as it stands now; handlers added to the event later are not part
			// of the registered listener.
			btnNorthDirection.AddOnClickListener (mOnBtnNorthDirectionClick);
			btnSouthDirection.AddOnClickListener (mOnBtnSouthDirectionClick);
			btnEastDirection.AddOnClickListener (mOnBtnEastDirectionClick);
			btnWestDirection.AddOnClickListener (mOnBtnWestDirectionClick);
			btnResetCamera.AddOnClickListener (mOnBtnResetCameraClick);
		}

		public void InjectController (CameraControlJoystickController controller) {
			if (m_isCtrlInjected) {
				return;
			}
			m_isCtrlInjected = true;
			mOnBtnZoom3DPlusClick += () => controller.Zoom (true);
			mOnBtnZoom3DMinusClick += () => controller.Zoom (false);
			mOnBtnRotateLeftClick += () => controller.RotateLeft (true);
			mOnBtnRotateRightClick += () => controller.RotateLeft (false);
			mOnBtnMoveUpClick += () => controller.MoveUp (true);
			mOnBtnMoveDownClick += () => controller.MoveUp (false);
			mOnBtnMoveNormalForwardClick += () => controller.MoveNormalForward (true);
			mOnBtnMoveNormalBackwardClick += () => controller.MoveNormalForward (false);
			mOnBtnMoveNormalLeftClick += () => controller.MoveNormalLeft (true);
			mOnBtnMoveNormalRightClick += () => controller.MoveNormalLeft (false);
			mOnBtnMoveFastForwardClick += () => controller.MoveFastForward (true);
			mOnBtnMoveFastBackwardClick += () => controller.MoveFastForward (false);
			mOnBtnMoveFastLeftClick += () => controller.MoveFastLeft (true);
			mOnBtnMoveFastRightClick += () => controller.MoveFastLeft (false);
			mOnSwitchAutoRotateSelect += (isAntiCW) => controller.RotateLeft (isAntiCW);
			mOnBtnNorthDirectionClick += () => controller.DirectionToNorth (true);
			mOnBtnSouthDirectionClick += () => controller.DirectionToNorth (false);
			mOnBtnEastDirectionClick += () => controller.DirectionToEast (true);
			mOnBtnWestDirectionClick += () => controller.DirectionToEast (false);
			// Reset clears whichever auto-rotate switch is on before resetting, so Update stops
			// firing rotation afterwards.
			mOnBtnResetCameraClick += () => {
				// At most one switch is expected to be selected, since Update clears the other
				// when one is pressed.
				if (switchAutoRotateAntiCW.isSelected) {
					switchAutoRotateAntiCW.SetSelected (false);
				} else if (switchAutoRotateCW.isSelected) {
					switchAutoRotateCW.SetSelected (false);
				}
				controller.ResetCamera ();
			};
		}

		void Update () {
			//===== Button =========//
			if (Input.GetMouseButton (0)) {
				if (btnZoom3DPlus.isPressed) {
					mOnBtnZoom3DPlusClick?.Invoke ();
				} else if (btnZoom3DMinus.isPressed) {
					mOnBtnZoom3DMinusClick?.Invoke ();
				} else if (btnRotateLeft.isPressed) {
					mOnBtnRotateLeftClick?.Invoke ();
				} else if (btnRotateRight.isPressed) {
					mOnBtnRotateRightClick?.Invoke ();
				} else if (btnMoveUp.isPressed) {
					mOnBtnMoveUpClick?.Invoke ();
				} else if (btnMoveDown.isPressed) {
					mOnBtnMoveDownClick?.Invoke ();
				} else if (btnMoveNormalForward.isPressed) {
					mOnBtnMoveNormalForwardClick?.Invoke ();
				} else if (btnMoveNormalBackward.isPressed) {
					mOnBtnMoveNormalBackwardClick?.Invoke ();
				} else if (btnMoveNormalLeft.isPressed) {
					mOnBtnMoveNormalLeftClick?.Invoke ();
				} else if (btnMoveNormalRight.isPressed) {
					mOnBtnMoveNormalRightClick?.Invoke ();
				} else if (btnMoveFastForward.isPressed) {
					mOnBtnMoveFastForwardClick?.Invoke ();
				} else if (btnMoveFastBackward.isPressed) {
					mOnBtnMoveFastBackwardClick?.Invoke ();
				} else if (btnMoveFastLeft.isPressed) {
					mOnBtnMoveFastLeftClick?.Invoke ();
				} else if (btnMoveFastRight.isPressed) {
					mOnBtnMoveFastRightClick?.Invoke ();
				} else if (switchAutoRotateCW.isPressed) {
					if (switchAutoRotateAntiCW.isSelected) {
						switchAutoRotateAntiCW.SetSelected (false);
					}
				} else if (switchAutoRotateAntiCW.isPressed) {
					if (switchAutoRotateCW.isSelected) {
						switchAutoRotateCW.SetSelected (false);
					}
				}
			}

			//===== Switch =========//
			if (switchAutoRotateCW.isSelected || switchAutoRotateAntiCW.isSelected) {
				mOnSwitchAutoRotateSelect?.Invoke (switchAutoRotateAntiCW.isSelected);
			}
		}

		/// <summary>
		/// Receives a height in tenths within 0..1 from the controller and sets it directly as the
		/// slider value.
		/// </summary>
		public void UpdateCameraIconPosition (float normalizeHeight) {
			sliderCameraIcon.value = normalizeHeight;
		}

	}
}
