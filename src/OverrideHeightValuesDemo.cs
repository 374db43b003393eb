using UnityEngine;
using FENVALIX.CameraController;

/// <summary>
/// for demonstration of how to override the MinY and MaxY of a camera Anchor
/// pressing 'o' will change the vertical (Y) position limits of the current camera
/// </summary>
public class OverrideHeightValuesDemo : MonoBehaviour
{
	/// <summary>
	/// Looks up the controller again on every access.
	/// </summary>
	private ACameraController mCameraController { get { return CameraController.GetInstance(); } }

	[SerializeField]
	private float overrideMinHeight = -1;

	[SerializeField]
	private float overrideMaxHeight = -1;

	void Start()
	{
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.O))
		{
			// Captures the camera's current state so that re-applying changes only the height
			// limits.
			CameraConfig config = new CameraConfig(
				mCameraController.position,
				mCameraController.cameraRig.GetComponentInChildren<Camera>(),
				mCameraController.cameraRig,
				mCameraController.cameraAnchor,
				mCameraController.cameraStates.GetCurrentState()
			);

			config.minHeight = overrideMinHeight;
			config.maxHeight = overrideMaxHeight;

			mCameraController.ApplyConfig(config);
		}
	}
}
