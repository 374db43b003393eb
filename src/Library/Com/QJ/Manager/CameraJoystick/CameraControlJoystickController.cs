/*
 * Bridges the joystick view and the camera. Each public method maps one button pair to two camera
 * input triggers chosen by a bool, and some are gated by public forbid flags. The constructor
 * reads the rig, states and input from the given camera controller. Init then loads the view
 * prefab by its NAME under a parent (the object named Canvas when none is given), injects this
 * controller into the view, subscribes to rig height changes and switches to the in-room view.
 * Height changes reach the view's slider only while the camera is in the IRV state.
 */
using UnityEngine;
using FENVALIX.CameraController;

namespace Library.Com.QJ.Manager.CameraJoystick {
	public class CameraControlJoystickController {
		// ==== Fields ==========//
		public CameraControlJoystickView view => m_View;
		CameraControlJoystickView m_View;
		CameraRig m_CameraRig;
		CameraStates m_cameraStates;
		CameraInput m_cameraInput;
		/// <summary>
		/// Blocks RotateLeft, which the view's auto-rotate switches also call, so it stops
		/// auto-rotation as well as the rotate buttons.
		/// </summary>
		public bool forbidenRotate;
		/// <summary>
		/// Blocks both MoveNormalLeft and MoveFastLeft, in either direction.
		/// </summary>
		public bool forbidenLeftMove;
		/// <summary>
		/// Blocks normal and fast forward/back moves; zoom, up/down, compass turns and reset are
		/// never gated.
		/// </summary>
		public bool forbidenForwardMove;
		//==== Construction ==========//
		public CameraControlJoystickController (ACameraController controller, Transform joystickParent = null) {
			m_CameraRig = controller.cameraRig;
			m_cameraStates = controller.cameraStates;
			m_cameraInput = controller.cameraInput;

			if (joystickParent == null) {
				joystickParent = GameObject.Find ("Canvas").transform;
			}
			Init (joystickParent);
		}

		//Init the UI of Joystick
		private void Init (Transform joystickParent) {
			m_View = GameObject.Instantiate (Resources.Load<CameraControlJoystickView> (CameraControlJoystickView.NAME), joystickParent);
			m_View.InjectController (this);
			// Lets rig height changes drive OnCameraYPositionChanged, which updates the view's
			// slider.
			m_CameraRig.onYPositionChanged += OnCameraYPositionChanged;
			m_cameraStates.TriggerInRoomView ();
		}

		public void Zoom (bool isZoomIn) {
			if (isZoomIn) {
				m_cameraInput.TriggerZoomIn ();
			} else {
				m_cameraInput.TriggerZoomOut ();
			}
		}

		/// <summary>
		/// isLeft true turns counter-clockwise about the vertical axis, false clockwise.
		/// </summary>
		public void RotateLeft (bool isLeft) {
			if (forbidenRotate) {
				return;
			}
			if (isLeft) {
				m_cameraInput.TriggerRotateVertAxisCCW ();
			} else {
				m_cameraInput.TriggerRotateVertAxisCW ();
			}
		}

		public void MoveUp (bool isUp) {
			if (isUp) {
				m_cameraInput.TriggerMoveUp ();
			} else {
				m_cameraInput.TriggerMoveDown ();
			}
		}

		public void MoveNormalForward (bool isForward) {
			if (forbidenForwardMove) {
				return;
			}
			if (isForward) {
				m_cameraInput.TriggerMoveNormalForward ();
			} else {
				m_cameraInput.TriggerMoveNormalBackward ();
			}
		}

		public void MoveNormalLeft (bool isLeft) {
			if (forbidenLeftMove) {
				return;
			}
			if (isLeft) {
				m_cameraInput.TriggerMoveNormalLeft ();
			} else {
				m_cameraInput.TriggerMoveNormalRight ();
			}
		}

		public void MoveFastForward (bool isForward) {
			if (forbidenForwardMove) {
				return;
			}
			if (isForward) {
				m_cameraInput.TriggerMoveFastForward ();
			} else {
				m_cameraInput.TriggerMoveFastBackward ();
			}
		}

		/// <summary>
		/// Fast left/right obeys forbidenLeftMove too, as fast forward/back obeys
		/// forbidenForwardMove.
		/// </summary>
		public void MoveFastLeft (bool isLeft) {
			if (forbidenLeftMove) {
				return;
			}
			if (isLeft) {
				m_cameraInput.TriggerMoveFastLeft ();
			} else {
				m_cameraInput.TriggerMoveFastRight ();
			}
		}

		private void OnCameraYPositionChanged (float height) {
			// Outside IRV the slider is left unchanged.
			if (m_cameraStates.GetCurrentState () != CameraStates.State.IRV) {
				return;
			}

			var min = m_CameraRig.minCameraHeight;
			var max = m_CameraRig.maxCameraHeight;
			// Reads the rig's yPosition rather than the height argument, maps it into 0..1 and
			// rounds to tenths. Example: min 0, max 5, y 2.3 gives 0.46, times 10 is 4.6, rounded
			// to 5, times 0.1 is 0.5.
			var normalizeHeight = Mathf.Round ((m_CameraRig.yPosition - min) / (max - min) * 10) * 0.1f;
			m_View.UpdateCameraIconPosition (normalizeHeight);
		}

		public void DirectionToNorth (bool isNorth) {
			if (isNorth) {
				m_cameraInput.TriggerNorthDirection ();
			} else {
				m_cameraInput.TriggerSouthDirection ();
			}
		}

		public void DirectionToEast (bool isEast) {
			if (isEast) {
				m_cameraInput.TriggerEastDirection ();
			} else {
				m_cameraInput.TriggerWestDirection ();
			}
		}

		public void ResetCamera () {
			m_cameraInput.TriggerCameraReset ();
		}

		/// <summary>
		/// Passing true forbids rotation.
		/// </summary>
		public void ForbidenRotate (bool isRotate) {
			forbidenRotate = isRotate;
		}

		public void ForbidenLeftMove (bool isMove) {
			forbidenLeftMove = isMove;
		}

		public void ForbidenForwardMove (bool isMove) {
			forbidenForwardMove = isMove;
		}
	}
}
