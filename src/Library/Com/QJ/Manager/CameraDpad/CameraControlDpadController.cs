/*
 * Turns on-screen d-pad presses into camera moves. The constructor takes the camera states and
 * input from the given camera controller. It loads the d-pad view prefab under a parent, falling
 * back to the object named Canvas_Mobile, and wires the view back to this controller. It then
 * switches the camera to its in-room view. Left/right moves can be blocked by a flag, while
 * forward/back moves are never gated.
 */
using UnityEngine;
using FENVALIX.CameraController;

namespace Library.Com.QJ.Manager.CameraDpad {
	public class CameraControlDpadController {

		// ==== Fields ==========//
		public CameraControlDpadView m_view;
		CameraStates m_cameraStates;
		MobileCameraInput m_cameraInput;
		/// <summary>
		/// When true, MoveLeft drops both left and right requests; set through ForbidenLeftMove.
		/// </summary>
		bool forbidenLeftMove;
		//==== Construction ==========//
		public CameraControlDpadController (ACameraController controller, Transform dpadParent = null) {
			m_cameraStates = controller.cameraStates;
			m_cameraInput = controller.cameraInput as MobileCameraInput;

			if (dpadParent == null) {
				dpadParent = GameObject.Find ("Canvas_Mobile").transform;
			}
			// Runs after the fields are set, because Init calls TriggerInRoomView on
			// m_cameraStates.
			Init (dpadParent);
		}

		//Init the UI of Joystick
		private void Init (Transform dpadParent) {
			m_view = GameObject.Instantiate (Resources.Load<CameraControlDpadView> ("CameraControlDpadView"), dpadParent);
			m_view.InjectController (this);
			m_cameraStates.TriggerInRoomView ();
		}

		public void MoveForward (bool isForward) {
			if (isForward) {
				m_cameraInput.TriggerTouchMoveForward ();
			} else {
				m_cameraInput.TriggerTouchMoveBackward ();
			}
		}

		public void MoveLeft (bool isLeft) {
			if (forbidenLeftMove) {
				return;
			}

			// isLeft false means a move to the right, so one method serves both buttons.
			if (isLeft) {
				m_cameraInput.TriggerTouchMoveLeft ();
			} else {
				m_cameraInput.TriggerTouchMoveRight ();
			}
		}

		public void ForbidenLeftMove (bool isMove) {
			forbidenLeftMove = isMove;
		}
	}
}
