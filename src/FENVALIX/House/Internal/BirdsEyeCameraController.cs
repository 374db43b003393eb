/*
 * Free-flying camera driven by the mouse while the pointer is within this camera's horizontal
 * viewport span and no UI object is selected. Middle-drag slides it in its own right/up plane.
 * Right-drag, when enableRotation is set, turns it using accumulated yaw and pitch, and the scroll
 * wheel moves it along its forward axis. Start captures the starting local pose, and Reset
 * restores that pose and reseeds yaw and pitch from it, so later rotation continues from the
 * default angles.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FENVALIX.House.Internal
{
	public class BirdsEyeCameraController : MonoBehaviour, HouseSceneCameraController
	{
		/// <summary>
		/// yaw and pitch accumulate across frames and are written as the whole rotation, so a
		/// rotation set elsewhere is overwritten on the next right-drag.
		/// </summary>
		float yaw = 0.0f;
		float pitch = 0.0f;
		/// <summary>
		/// After Reset these hold the default position, but the update methods reuse them as
		/// per-frame movement amounts.
		/// </summary>
		float xPos = 0.0f;
		float yPos = 1.0f;
		float zPos = 1.0f;

		private Vector3 defaultPos;
		private Vector3 defaultRot;

		public bool enableRotation;
		public Camera camera;
		/// <summary>
		/// Returns to the pose captured by InitDefault and keeps yaw and pitch in step with the
		/// restored angles.
		/// </summary>
		public void Reset()
		{
			transform.localPosition = defaultPos;
			transform.localEulerAngles = defaultRot;
			xPos = defaultPos.x;
			yPos = defaultPos.y;
			zPos = defaultPos.z;
			yaw = defaultRot.y;
			pitch = defaultRot.x;
		}

		public float rotSpeedH = 2.0f;
		public float rotSpeedV = 2.0f;
		public float tlSpeedX = 0.2f;
		public float tlSpeedY = 0.2f;
		public float slSpeed = 1.0f;

		private void UpdateTranslate()
		{
			if (Input.GetMouseButton(2))
			{
				xPos = tlSpeedX * Input.GetAxis("Mouse X");
				yPos = tlSpeedY * Input.GetAxis("Mouse Y");
				// Subtracting moves the camera against the mouse, so the scene follows the drag;
				// with tlSpeedX 0.2, a Mouse X value of 5 shifts the camera 1 unit to its left.
				transform.localPosition -= transform.right * xPos + transform.up * yPos;
			}
		}

		private void UpdateRotate()
		{
			if (!enableRotation)
			{
				return;
			}
			if (Input.GetMouseButtonUp(1))
			{
				// Releasing the right button restores the default cursor.
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}

			if (Input.GetMouseButton(1))
			{
				yaw += rotSpeedH * Input.GetAxis("Mouse X");
				pitch -= rotSpeedV * Input.GetAxis("Mouse Y");
				// Roll is always set to zero.
				transform.localEulerAngles = new Vector3(pitch, yaw, 0.0f);
			}
		}

		private void UpdateZoom()
		{
			float mouseWheel = Input.GetAxis("Mouse ScrollWheel");
			if (mouseWheel != 0)
			{
				// Positive wheel input moves forward; with slSpeed 1, a wheel value of 0.1 moves
				// the camera 0.1 units.
				zPos = mouseWheel * slSpeed;
				transform.localPosition += transform.forward * zPos;
			}
		}

		void Start()
		{
			// Capturing the pose before Reset means Reset leaves the pose as it is and only seeds
			// yaw and pitch from the current angles.
			InitDefault();
			Reset();
			// Rotation starts enabled whatever the inspector value is.
			enableRotation = true;
		}

		public void InitDefault()
		{
			defaultPos = transform.localPosition;
			defaultRot = transform.localEulerAngles;
		}


		// Update is called once per frame
		void Update()
		{
			// Falls back to a Camera on the same object; if there is none, the component does
			// nothing this frame.
			if (camera == null)
			{
				camera = this.GetComponent<Camera>();
			}
			if (camera == null)
			{
				return;
			}
			// camera.rect is in normalized viewport units, so mouse x is divided by the screen
			// width before comparing. Only the horizontal span is checked, and all input is
			// ignored while the EventSystem has a selected object.
			if (camera.rect.x < Input.mousePosition.x / Screen.width && Input.mousePosition.x / Screen.width < camera.rect.xMax && EventSystem.current.currentSelectedGameObject == null)
			{
				UpdateTranslate();
				UpdateRotate();
				UpdateZoom();
			}
		}

	}
}
