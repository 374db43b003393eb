/*
 * Raises and lowers the camera rig between a minimum and maximum height, with a reset to a default
 * height. The limits come from serialized fields or, after a preset, from the config, and are also
 * pushed to the rig. The last height is restored, clamped, whenever the motor is enabled.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class MoveFpUpDownMotor : ACameraMotor
	{
		[SerializeField] private float verticalSpeed = 1f;

		[SerializeField] private float maxHeight = 3f;

		[SerializeField] private float minHeight = 1f;

		[SerializeField] private float defaultHeight = 1.7f;

		private float m_lastHeight;

		/// <summary>
		/// Negative means no override; Awake and AdjustPresetValues then use the serialized limit
		/// instead.
		/// </summary>
		private float m_overrideMinHeight = -1f;

		private float m_overrideMaxHeight = -1f;

		protected override void Awake()
		{
			base.Awake();
			m_lastHeight = defaultHeight;
			m_overrideMinHeight = ((m_overrideMinHeight >= 0f) ? m_overrideMinHeight : minHeight);
			m_overrideMaxHeight = ((m_overrideMaxHeight >= 0f) ? m_overrideMaxHeight : maxHeight);
			m_rig.minCameraHeight = m_overrideMinHeight;
			m_rig.maxCameraHeight = m_overrideMaxHeight;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			// Clamping covers a default outside the limits, e.g. a default of 0.5 with limits 1 to
			// 3 is raised to 1.
			m_lastHeight = Mathf.Clamp(m_lastHeight, m_overrideMinHeight, m_overrideMaxHeight);
			m_rig.MoveToY(m_lastHeight, true);
		}

		private void Update()
		{
			if (m_input.IsCameraResetKeyPressed())
			{
				m_rig.MoveToY(defaultHeight);
			}
			if (!Input.anyKey)
			{
				return;
			}
			if (m_input.IsMoveUpKeyPressed())
			{
				// Steps by speed times frame time while below the top; a step may pass the limit,
				// and the next held frame snaps back to it.
				if (m_rig.yPosition < m_overrideMaxHeight)
				{
					m_rig.MoveBy(Vector3.up * (verticalSpeed * Time.deltaTime));
				}
				else
				{
					m_rig.MoveToY(m_overrideMaxHeight);
				}
			}
			else if (m_input.IsMoveDownKeyPressed())
			{
				if (m_rig.yPosition > m_overrideMinHeight)
				{
					m_rig.MoveBy(Vector3.down * (verticalSpeed * Time.deltaTime));
				}
				else
				{
					m_rig.MoveToY(m_overrideMinHeight);
				}
			}
		}

		public override void AdjustPresetValues(CameraConfig config)
		{
			base.AdjustPresetValues(config);
			m_overrideMinHeight = ((config.minHeight >= 0f) ? config.minHeight : minHeight);
			m_overrideMaxHeight = ((config.maxHeight >= 0f) ? config.maxHeight : maxHeight);
			m_rig.minCameraHeight = m_overrideMinHeight;
			m_rig.maxCameraHeight = m_overrideMaxHeight;
			// Only stores the height; the rig moves to it on the next OnEnable.
			m_lastHeight = Mathf.Clamp(config.height, m_overrideMinHeight, m_overrideMaxHeight);
		}
	}
}
