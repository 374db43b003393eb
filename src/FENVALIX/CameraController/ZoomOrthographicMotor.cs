/*
 * Zooms an orthographic camera by changing its size with the zoom keys, held within minSize to
 * maxSize, with a reset to a default size. The latest requested size is kept and reapplied when
 * the motor is enabled.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class ZoomOrthographicMotor : ACameraMotor
	{
		private const float MIN_SIZE = 3f;

		private const float MAX_SIZE = 10f;

		[SerializeField] private float defaultSize = 5f;

		[SerializeField] private float zoomRate = 2f;

		[SerializeField] private float minSize = MIN_SIZE;

		[SerializeField] private float maxSize = MAX_SIZE;

		private float m_lastSize;

		protected override void Awake()
		{
			base.Awake();
			m_lastSize = defaultSize;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			m_cameraComponent.SetCameraOrthoSize(m_lastSize, true);
		}

		private void Update()
		{
			if (m_input.IsCameraResetKeyPressed())
			{
				m_cameraComponent.SetCameraOrthoSize(Mathf.Clamp(defaultSize, minSize, maxSize));
				m_lastSize = defaultSize;
			}
			else if (m_input.IsZoomInKeyPressed() || m_input.IsZoomOutKeyPressed())
			{
				if (m_input.IsZoomInKeyPressed())
				{
					// Zoom-in shrinks the size; at size 3 with rate 2 and 0.1 s, 2.8 is stored
					// while 3 is applied.
					m_lastSize = m_cameraComponent.cameraOrthoSize - zoomRate * Time.deltaTime;
					m_cameraComponent.SetCameraOrthoSize(Mathf.Clamp(m_lastSize, minSize, maxSize));
				}
				else if (m_input.IsZoomOutKeyPressed())
				{
					m_lastSize = m_cameraComponent.cameraOrthoSize + zoomRate * Time.deltaTime;
					m_cameraComponent.SetCameraOrthoSize(Mathf.Clamp(m_lastSize, minSize, maxSize));
				}
			}
		}

		public override void AdjustPresetValues(CameraConfig config)
		{
			base.AdjustPresetValues(config);
			// The preset's zoom value is taken as the orthographic size and applied on the next
			// OnEnable.
			m_lastSize = config.zoom;
		}
	}
}
