/*
 * Demo MonoBehaviour that builds a CameraControlJoystickController on the shared camera controller
 * at Start. It maps keys to camera features: Space toggles the joystick view and the rig's
 * character controller together, and 1 to 4 switch camera states. X toggles camera input and
 * refreshes the label, F1 and F2 set the height offset to +1 or -1, and R resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.CameraController;

namespace Library.Com.QJ.Manager.CameraJoystick.Demo {
	public class CameraControlJoystickDemo : MonoBehaviour {
		/// <summary>
		/// Serialized, but replaced by a new controller in Start.
		/// </summary>
		[SerializeField] private CameraControlJoystickController mCameraControlJoystickController;
		/// <summary>
		/// Calls GetInstance on every access rather than caching the result.
		/// </summary>
		private ACameraController mCameraController => CameraController.GetInstance ();
		private CameraStates mCameraStates;
		[SerializeField] private Text textInputEnabled;
		private bool mShowJoystickUI = true;
		//==========================//
		private void Start () {
			mCameraControlJoystickController = new CameraControlJoystickController (mCameraController);
			mCameraStates = mCameraController.cameraStates;
			// Starts at the same +1 offset that F1 applies.
			mCameraController.SetHeightOffset (1.0f);
			textInputEnabled.text = "Input enabled: " + mCameraController.enableCameraInput.ToString ();
		}

		private void Update () {
			if (Input.GetKeyUp (KeyCode.Space)) {
				mShowJoystickUI = !mShowJoystickUI;
				mCameraControlJoystickController.view.gameObject.SetActive (mShowJoystickUI);
				mCameraController.cameraRig.enableCharacterController = mShowJoystickUI;
			}

			// Chained with else-if, so only the first of keys 1 to 4 released in a frame takes
			// effect.
			if (Input.GetKeyUp (KeyCode.Alpha1)) {
				mCameraStates.TriggerBirdsEyeView ();
			} else if (Input.GetKeyUp (KeyCode.Alpha2)) {
				mCameraStates.TriggerInRoomView ();
			} else if (Input.GetKeyUp (KeyCode.Alpha3)) {
				mCameraStates.TriggerTopDownView ();
			} else if (Input.GetKeyUp (KeyCode.Alpha4)) {
				mCameraStates.TriggerDrawingView ();
			}

			if (Input.GetKeyUp (KeyCode.X)) {
				mCameraController.enableCameraInput = !mCameraController.enableCameraInput;
				textInputEnabled.text = "Input enabled: " + mCameraController.enableCameraInput.ToString ();
			}

			if (Input.GetKeyUp (KeyCode.F1)) {
				mCameraController.SetHeightOffset (1.0f);
			}

			if (Input.GetKeyUp (KeyCode.F2)) {
				mCameraController.SetHeightOffset (-1.0f);
			}

			if (Input.GetKeyUp (KeyCode.R)) {
				mCameraController.ResetHeightOffset ();
			}
		}
	}
}
