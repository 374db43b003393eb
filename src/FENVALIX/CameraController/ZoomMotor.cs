/*
 * Zooms a perspective camera by changing its field of view with the zoom keys, held within minFov
 * to maxFov, with a reset to a default. The latest requested value is kept and reapplied when the
 * motor is enabled.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class ZoomMotor : ACameraMotor
	{
		private const float MIN_FOV_PERCENTAGE = 30f;

		private const float MAX_FOV_PERCENTAGE = 70f;

		[SerializeField] private float defaultZoom = 60f;

		[SerializeField] private float zoomRate = 100f;

		[SerializeField] private float minFov = MIN_FOV_PERCENTAGE;

		[SerializeField] private float maxFov = MAX_FOV_PERCENTAGE;

		private float m_lastZoom;

		protected override void Awake()
		{
			base.Awake();
			m_lastZoom = defaultZoom;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			m_cameraComponent.SetCameraFOV(m_lastZoom, true);
		}

		private void Update()
		{
			if (m_input.IsCameraResetKeyPressed())
			{
				m_cameraComponent.SetCameraFOV(Mathf.Clamp(defaultZoom, minFov, maxFov));
				m_lastZoom = defaultZoom;
			}
			else if (m_input.IsZoomInKeyPressed() || m_input.IsZoomOutKeyPressed())
			{
				if (m_input.IsZoomInKeyPressed())
				{
					// The unclamped value is stored while the camera gets the clamped one; e.g. at
					// FOV 30 with rate 100 and 0.02 s, zoom-in stores 28 but sets 30.
					m_lastZoom = m_cameraComponent.cameraFOV - zoomRate * Time.deltaTime;
					m_cameraComponent.SetCameraFOV(Mathf.Clamp(m_lastZoom, minFov, maxFov));
				}
				else if (m_input.IsZoomOutKeyPressed())
				{
					m_lastZoom = m_cameraComponent.cameraFOV + zoomRate * Time.deltaTime;
					m_cameraComponent.SetCameraFOV(Mathf.Clamp(m_lastZoom, minFov, maxFov));
				}
			}
		}

		public override void AdjustPresetValues(CameraConfig config)
		{
			base.AdjustPresetValues(config);
			// Stored unclamped and applied on the next OnEnable.
			m_lastZoom = config.zoom;
		}
	}
}
