/*
 * Pans the camera rig across the ground plane by mouse drag or by keyboard at normal or fast
 * speed, and moves it to fixed X and Z on reset. On enable the rig jumps over the anchor, and on
 * disable the anchor is dropped to the rig's floor position, so the anchor carries the position
 * between activations. A drag needs the press frame to record a start point before held frames
 * move anything.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
	public class MoveFpOnPlaneMotor : ACameraMotor
	{
		[SerializeField] private float mousePanSpeed = 300f;

		[SerializeField] private float keyboardPanNormalSpeed = 0.01f;

		[SerializeField] private float keyboardPanFastSpeed = 0.05f;

		[SerializeField] private float defaultXPosition;

		[SerializeField] private float defaultZPosition;

		private Vector3 m_moveMagnitude;

		/// <summary>
		/// Zero marks that no drag is active; held frames skip movement while it stays zero.
		/// </summary>
		private Vector3 m_lastMousePosition;

		public override void OnEnable()
		{
			base.OnEnable();
			m_rig.MoveToX(m_anchor.position.x, true);
			m_rig.MoveToZ(m_anchor.position.z, true);
		}

		private void Update()
		{
			if (m_input.IsCameraResetKeyPressed())
			{
				m_rig.MoveToX(defaultXPosition);
				m_rig.MoveToZ(defaultZPosition);
			}
			if (Input.anyKey)
			{
				if (m_input.IsMoveMouseDown())
				{
					m_lastMousePosition = Input.mousePosition;
				}
				else if (m_input.IsMoveMouseUp())
				{
					m_lastMousePosition = Vector3.zero;
				}
				else if (m_input.IsMoveMousePressed())
				{
					if (m_lastMousePosition != Vector3.zero)
					{
						// Scaled by speed and frame time, then divided by screen size so the pan
						// does not depend on resolution; e.g. 100 px across a 1000 px screen at
						// speed 300 and 0.016 s gives x = 100 × 4.8 / 1000 = 0.48.
						m_moveMagnitude = (Input.mousePosition - m_lastMousePosition) * (mousePanSpeed * Time.deltaTime);
						m_moveMagnitude.x /= Screen.width;
						m_moveMagnitude.y /= Screen.height;
						// Dragging up moves the rig backward and dragging right moves it left, so
						// the scene follows the cursor; Y is then zeroed to keep the move on the
						// plane.
						Vector3 moveDelta = -1f * m_rig.forwardDir * m_moveMagnitude.y - m_rig.rightDir * m_moveMagnitude.x;
						moveDelta.y = 0f;
						m_rig.MoveBy(moveDelta);
						m_lastMousePosition = Input.mousePosition;
					}
				}
				else if (m_input.IsMoveFastForwardKeyPressed())
				{
					// Keyboard speeds are distances per frame, not scaled by frame time, and the
					// fast checks come before the normal ones in the chain.
					m_rig.MoveBy(GetNormalisedDirOnPlane(m_rig.forwardDir) * keyboardPanFastSpeed);
				}
				else if (m_input.IsMoveFastLeftKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(-1f * m_rig.rightDir) * keyboardPanFastSpeed);
				}
				else if (m_input.IsMoveFastBackwardKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(-1f * m_rig.forwardDir) * keyboardPanFastSpeed);
				}
				else if (m_input.IsMoveFastRightKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(m_rig.rightDir) * keyboardPanFastSpeed);
				}
				else if (m_input.IsMoveNormalForwardKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(m_rig.forwardDir) * keyboardPanNormalSpeed);
				}
				else if (m_input.IsMoveNormalLeftKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(-1f * m_rig.rightDir) * keyboardPanNormalSpeed);
				}
				else if (m_input.IsMoveNormalBackwardKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(-1f * m_rig.forwardDir) * keyboardPanNormalSpeed);
				}
				else if (m_input.IsMoveNormalRightKeyPressed())
				{
					m_rig.MoveBy(GetNormalisedDirOnPlane(m_rig.rightDir) * keyboardPanNormalSpeed);
				}
			}
		}

		private void OnDisable()
		{
			m_moveMagnitude = Vector3.zero;
			// Falls back to the origin when the rig is gone; the anchor is only written if it
			// still exists.
			Vector3 floorPosition = Vector3.zero;
			if (m_rig != null)
			{
				floorPosition = m_rig.position;
				floorPosition.y = 0f;
			}
			if (m_anchor != null)
			{
				m_anchor.position = floorPosition;
			}
		}

		/// <summary>
		/// Flattens a direction onto the horizontal plane and renormalises it, so a tilted camera
		/// still pans at full speed; a straight-down direction gives zero.
		/// </summary>
		private Vector3 GetNormalisedDirOnPlane(Vector3 vector)
		{
			return Vector3.ProjectOnPlane(vector, Vector3.up).normalized;
		}
	}
}
