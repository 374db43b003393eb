/*
 * Holds the rig at a fixed angle and offset above the anchor and pans both across the horizontal
 * plane with a mouse drag. On enable it tweens the rig into place. While the move button is held,
 * mouse motion shifts the anchor and the rig follows at the same offset.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class FixedToAnchorMotor : ACameraMotor
    {
        #region param

        [SerializeField] private Vector3 eulerAngle = new Vector3(90, 0);
        [SerializeField] private Vector3 offsetPosition = new Vector3(0, 15);
        [SerializeField] private float panSpeed = 300;

        #endregion
        #region temp var

        Vector3 m_moveMagnitude;
        Vector3 m_lastMousePosition;

        #endregion
        #region MonoBehavior

        public override void OnEnable()
        {
            base.OnEnable();
            m_rig.RotateTo(Quaternion.Euler(eulerAngle), true);
            m_rig.MoveTo(m_anchor.position + offsetPosition, true);
        }

        private void Update()
        {
            // Input.anyKey also covers held mouse buttons, so drags still get through.
            if (!Input.anyKey) return;

            if (m_input.IsMoveMouseDown())
            {
                m_lastMousePosition = Input.mousePosition;
                // Snaps the rig onto its offset at the start of each drag, stopping any tween that
                // OnEnable left running.
                m_rig.MoveTo(m_anchor.position + offsetPosition);
            }
            else if (m_input.IsMoveMouseUp())
            {
                m_lastMousePosition = Vector3.zero;
            }
            else if (m_input.IsMoveMousePressed())
            {
                // Zero means no button-down has been seen since the last release, so no delta is
                // taken from a stale point.
                if (m_lastMousePosition == Vector3.zero)
                    return;
                // A 100 px drag on a 1920 px wide screen, with panSpeed 300 and a 0.016 s frame,
                // gives 100 × 4.8 / 1920 = 0.25 units. The move runs along the rig's up and right
                // axes against the drag, with y zeroed to stay level.
                m_moveMagnitude = (Input.mousePosition - m_lastMousePosition) * (panSpeed * Time.deltaTime);
                m_moveMagnitude.x /= Screen.width;
                m_moveMagnitude.y /= Screen.height;
                var moveDirection = -(m_rig.upDir) * m_moveMagnitude.y - (m_rig.rightDir) * m_moveMagnitude.x;
                moveDirection.y = 0;
                m_anchor.position += moveDirection;
                m_rig.position = m_anchor.position + offsetPosition;
                m_lastMousePosition = Input.mousePosition;
            }
        }
        #endregion
    }
}
