/*
 * Demo component that switches the shared camera controller between its view states from number
 * keys and, on C, applies a preset built at start. Each property reads through the controller
 * singleton every time it is used, so the preset is the only thing the demo keeps.
 */
using UnityEngine;

namespace FENVALIX.CameraController.Demo
{
	public class CameraControllerDemo : MonoBehaviour
	{
		private CameraConfig m_demoConfig;

		private ACameraController mCameraController
		{
			get
			{
				return CameraController.GetInstance();
			}
		}

		private CameraStates m_states
		{
			get
			{
				return mCameraController.cameraStates;
			}
		}

		private CameraInput m_input
		{
			get
			{
				return mCameraController.cameraInput;
			}
		}

		private void Start()
		{
			m_states.TriggerBirdsEyeView();
			// Captures the controller's position, child camera, rig, anchor and current state
			// right after switching to bird's-eye view, then overrides two fields below so
			// pressing C gives a distinct preset.
			m_demoConfig = new CameraConfig(mCameraController.position, mCameraController.cameraRig.GetComponentInChildren<Camera>(), mCameraController.cameraRig, mCameraController.cameraAnchor, mCameraController.cameraStates.GetCurrentState());
			m_demoConfig.anchorPosition = new Vector3(1f, 1f, 1f);
			m_demoConfig.camState = CameraStates.State.IRV;
		}

		private void Update()
		{
			// Only the first matching key per frame is handled; number keys act on release, C on
			// press.
			if (Input.GetKeyUp(KeyCode.Alpha1))
			{
				m_states.TriggerBirdsEyeView();
			}
			else if (Input.GetKeyUp(KeyCode.Alpha2))
			{
				m_states.TriggerInRoomView();
			}
			else if (Input.GetKeyUp(KeyCode.Alpha3))
			{
				m_states.TriggerTopDownView();
			}
			else if (Input.GetKeyUp(KeyCode.Alpha4))
			{
				m_states.TriggerDrawingView();
			}
			else if (Input.GetKeyDown(KeyCode.C))
			{
				DemoApplyConfig();
			}
		}

		private void DemoApplyConfig()
		{
			mCameraController.ApplyConfig(m_demoConfig);
		}
	}
}
