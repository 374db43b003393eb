/*
 * Adds touch checks and on-screen move buttons to CameraInput. A button press marks the frame as a
 * UI touch. That flag blocks the one- and two-finger checks, which the rotate and zoom motors
 * read, until LateUpdate clears it at the end of the frame.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class MobileCameraInput : CameraInput
    {
        private bool m_isOnTouchUI;

        public bool IsSingleFingerTouch()
        {
            return m_enableInput && Input.touchCount == 1 && !m_isOnTouchUI;
        }
        public bool IsDoubleFingerTouch()
        {
            return m_enableInput && Input.touchCount == 2 && !m_isOnTouchUI;
        }

        public void TriggerTouchMoveForward()
        {
            m_isOnTouchUI = true;
            TriggerMoveFastForward();
        }

        public void TriggerTouchMoveBackward()
        {
            m_isOnTouchUI = true;
            TriggerMoveFastBackward();
        }

        public void TriggerTouchMoveLeft()
        {
            m_isOnTouchUI = true;
            TriggerMoveFastLeft();
        }

        public void TriggerTouchMoveRight()
        {
            m_isOnTouchUI = true;
            TriggerMoveFastRight();
        }

        /// <summary>
        /// base.LateUpdate runs before the flag is cleared, so the base sees this frame's flag.
        /// </summary>
        protected override void LateUpdate()
        {
            base.LateUpdate();
            m_isOnTouchUI = false;
        }
    }
}
