/*
 * Orbits the camera rig around the anchor while the rotate mouse button is held, keeping it aimed
 * at the anchor. Horizontal mouse movement spins the offset about world up, vertical movement
 * tilts it, and the resulting offset is kept so the next enable restores the same viewpoint.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class RotateAroundMotor : ACameraMotor
	{
		[SerializeField] private float rotateSpeed = 100f;

		[SerializeField] private Vector3 offsetPosition = new Vector3(0f, 10f, -10f);

		private Vector2 m_rotateMagnitude;

		public override void OnEnable()
		{
			base.OnEnable();
			m_rig.MoveTo(m_anchor.position + offsetPosition, m_anchor.position, true);
		}

		private void Update()
		{
			if (Input.anyKey && m_input.IsRotateMousePressed())
			{
				m_rotateMagnitude.x = (0f - Input.GetAxis("Mouse Y")) * rotateSpeed * Time.deltaTime;
				m_rotateMagnitude.y = Input.GetAxis("Mouse X") * rotateSpeed * Time.deltaTime;
				Vector3 anchorOffset = m_rig.position - m_anchor.position;
				Vector3 up = Vector3.up;
				Vector3 orbitOffset = Quaternion.AngleAxis(m_rotateMagnitude.y, Vector3.up) * anchorOffset;
				// Horizontal axis perpendicular to the offset, so rotating about it changes the
				// pitch.
				Vector3 axis = Vector3.Cross(orbitOffset, up);
				Vector3 tiltedOffset = Quaternion.AngleAxis(m_rotateMagnitude.x, axis) * orbitOffset;
				Vector2 horizontalOffset = new Vector2(tiltedOffset.x, tiltedOffset.z);
				// The tilt is kept only if the camera stays more than 5 units from the anchor
				// horizontally, which stops it pitching over the top; otherwise only the spin
				// applies.
				if (horizontalOffset.magnitude > 5f)
				{
					orbitOffset = tiltedOffset;
				}
				offsetPosition = orbitOffset;
				m_rig.MoveTo(m_anchor.position + orbitOffset);
				m_rig.LookAt(m_anchor.position);
			}
		}
	}
}
