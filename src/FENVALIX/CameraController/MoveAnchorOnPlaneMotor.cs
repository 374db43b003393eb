/*
 * Pans the anchor across the horizontal plane with a mouse drag and carries the rig along, keeping
 * the rig's offset from the anchor as it was when the button went down.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class MoveAnchorOnPlaneMotor : ACameraMotor
    {
        #region param
        [SerializeField] private float panSpeed = 100;
        #endregion

        #region temp var
        Vector3 m_moveMagnitude;
        Vector3 m_lastMousePosition;
        Vector3 m_offset;

        #endregion
        #region MonoBehavior

        private void Update()
        {
            if (!Input.anyKey) return;

            if (m_input.IsMoveMouseDown())
            {
                m_lastMousePosition = Input.mousePosition;
                // Captured once per drag, so the rig keeps its height and distance from the anchor
                // while the anchor moves.
                m_offset = m_rig.position - m_anchor.position;
            }
            else if (m_input.IsMoveMouseUp())
            {
                m_lastMousePosition = Vector3.zero;
                m_offset = Vector3.zero;
            }
            else if (m_input.IsMoveMousePressed())
            {
                if (m_lastMousePosition == Vector3.zero)
                    return;
                m_moveMagnitude = (Input.mousePosition - m_lastMousePosition) * (panSpeed * Time.deltaTime);
                m_moveMagnitude.x /= Screen.width;
                m_moveMagnitude.y /= Screen.height;
                // Uses the rig's forward axis for vertical drags, so on a tilted camera a drag
                // moves along the view's heading. Zeroing y keeps the anchor level.
                var moveDirection = -(m_rig.forwardDir * m_moveMagnitude.y + m_rig.rightDir * m_moveMagnitude.x);
                moveDirection.y = 0;
                m_anchor.position += moveDirection;
                m_rig.position = m_anchor.position + m_offset;
                m_lastMousePosition = Input.mousePosition;
            }
        }
        #endregion
    }
}
