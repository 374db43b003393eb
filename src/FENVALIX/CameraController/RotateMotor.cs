/*
 * Rotates the camera rig by keys or mouse drag, resets it to a default rotation, and snaps it to
 * compass headings. Only one input acts per frame, with precedence set by the order of the chain,
 * and heading snaps are checked only when no rotation input arrived. The rotation reached is
 * remembered and restored on re-enable, or replaced by a preset.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class RotateMotor : ACameraMotor
	{
		[SerializeField] private float keyRotateSpeed = 10f;

		[SerializeField] private float mouseRotateSpeed = 30f;

		[SerializeField] private Quaternion defaultRotation = Quaternion.identity;

		private Vector3 m_rotateAngle;

		private Quaternion m_lastRotation;

		protected override void Awake()
		{
			base.Awake();
			m_lastRotation = m_anchor.rotation;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			m_rig.RotateTo(m_lastRotation, true);
		}

		private void Update()
		{
			bool isMouseRotate = false;
			// Cleared every frame so rotation stops as soon as input ends.
			m_rotateAngle = Vector3.zero;
			if (m_input.IsCameraResetKeyPressed())
			{
				m_rig.RotateTo(defaultRotation);
			}
			else if (m_input.IsRotateHoriAxisUpwardKeyPressed())
			{
				m_rotateAngle.x = 0f - keyRotateSpeed;
			}
			else if (m_input.IsRotateHoriAxisDownwardKeyPressed())
			{
				m_rotateAngle.x = keyRotateSpeed;
			}
			else if (m_input.IsRotateVertAxisCWKeyPressed())
			{
				m_rotateAngle.y = keyRotateSpeed;
			}
			else if (m_input.IsRotateVertAxisCCWKeyPressed())
			{
				m_rotateAngle.y = 0f - keyRotateSpeed;
			}
			else if (m_input.IsRotateMousePressed())
			{
				// freezeY blocks pitch from vertical mouse movement and freezeX blocks yaw from
				// horizontal movement.
				if (!freezeY)
				{
					m_rotateAngle.x = Input.GetAxis("Mouse Y");
				}
				if (!freezeX)
				{
					m_rotateAngle.y = 0f - Input.GetAxis("Mouse X");
				}
				isMouseRotate = true;
			}
			if (m_rotateAngle != Vector3.zero)
			{
				// Key angles already equal keyRotateSpeed, so with 10 and 0.02 s a key turns 10 ×
				// 10 × 0.02 = 2° per frame; mouse axis values are scaled by mouseRotateSpeed
				// instead.
				m_rig.RotateBy(m_rotateAngle * ((!isMouseRotate) ? keyRotateSpeed : mouseRotateSpeed) * Time.deltaTime);
				// Only rotation made here is remembered; reset and heading snaps leave it
				// unchanged.
				m_lastRotation = m_rig.rotation;
			}
			else if (m_input.IsNorthDirectionKeyPressed())
			{
				// North, south, east and west map to yaw 0, 180, 90 and -90.
				m_rig.RotateToLocal(Vector3.zero, true);
			}
			else if (m_input.IsSouthDirectionKeyPressed())
			{
				m_rig.RotateToLocal(new Vector3(0f, 180f, 0f), true);
			}
			else if (m_input.IsEastDirectionKeyPressed())
			{
				m_rig.RotateToLocal(new Vector3(0f, 90f, 0f), true);
			}
			else if (m_input.IsWestDirectionKeyPressed())
			{
				m_rig.RotateToLocal(new Vector3(0f, -90f, 0f), true);
			}
		}

		public override void AdjustPresetValues(CameraConfig config)
		{
			base.AdjustPresetValues(config);
			m_lastRotation = config.rotation;
		}
	}
}
