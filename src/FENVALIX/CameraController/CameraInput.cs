/*
 * Answers the camera's input queries by combining live Unity Input polling with flags that other
 * code raises through the Trigger methods. A trigger flag stays set until this component's
 * LateUpdate clears them all, so a control that is held must call its Trigger method every frame.
 * Every query except camera reset returns false while enableInput is off. The rotate-axis and
 * compass-direction queries have no key or mouse binding and come only from triggers.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class CameraInput : MonoBehaviour
    {
        /// <summary>
        /// Master gate read by every query except IsCameraResetKeyPressed; it starts on, and the
        /// controller exposes it as enableCameraInput.
        /// </summary>
        protected bool m_enableInput = true;

        //Computer
        //Standard
        private bool m_isRotateMouseDown;
        private bool m_isRotateMouseUp;
        private bool m_isRotateMousePressed;

        //Move
        private bool m_isMoveMouseDown;
        private bool m_isMoveMouseUp;
        private bool m_isMoveMousePressed;

        //Custom
        private bool m_isRotateHoriAxisUpward;
        private bool m_isRotateHoriAxisDownward;
        private bool m_isRotateVertAxisCW;
        private bool m_isRotateVertAxisCCW;

        private bool m_isMoveNormalForward;
        private bool m_isMoveFastForward;
        private bool m_isMoveNormalLeft;
        private bool m_isMoveFastLeft;
        private bool m_isMoveNormalBackward;
        private bool m_isMoveFastBackward;
        private bool m_isMoveNormalRight;
        private bool m_isMoveFastRight;
        private bool m_isMoveUp;
        private bool m_isMoveDown;

        private bool m_isZoomIn;
        private bool m_isZoomOut;

        private bool m_isNorthDirection;
        private bool m_isSouthDirection;
        private bool m_isEastDirection;
        private bool m_isWestDirection;

        private bool m_isCameraReset;
        public bool enableInput { get => m_enableInput; set => m_enableInput = value; }
        
        /// <summary>
        /// Mouse button 1 is the right button. Down and Up are true only on the frame the button
        /// changes, and Pressed is true on every frame it is held; each is ORed with its trigger
        /// flag.
        /// </summary>
        public bool IsRotateMouseDown() => m_enableInput && ( Input.GetMouseButtonDown(1) || m_isRotateMouseDown);
        public bool IsRotateMouseUp() => m_enableInput && (Input.GetMouseButtonUp(1) || m_isRotateMouseUp);
        public bool IsRotateMousePressed() => m_enableInput && (Input.GetMouseButton(1) || m_isRotateMousePressed);

        /// <summary>
        /// Mouse button 2 is the middle button, combined with its trigger flags the same way for
        /// the move queries.
        /// </summary>
        public bool IsMoveMouseDown() => m_enableInput && ( Input.GetMouseButtonDown(2) || m_isMoveMouseDown );
        public bool IsMoveMouseUp() => m_enableInput && (Input.GetMouseButtonUp(2) || m_isMoveMouseUp );
        public bool IsMoveMousePressed() => m_enableInput && (Input.GetMouseButton(2) || m_isMoveMousePressed);

        /// <summary>
        /// These four rotate queries read only trigger flags; no key or mouse input feeds them.
        /// </summary>
        public bool IsRotateHoriAxisUpwardKeyPressed() => m_enableInput && m_isRotateHoriAxisUpward;
        public bool IsRotateHoriAxisDownwardKeyPressed() => m_enableInput && m_isRotateHoriAxisDownward;
        public bool IsRotateVertAxisCWKeyPressed() => m_enableInput && m_isRotateVertAxisCW;
        public bool IsRotateVertAxisCCWKeyPressed() => m_enableInput && m_isRotateVertAxisCCW;


        public bool IsMoveNormalForwardKeyPressed() => m_enableInput && ( (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || m_isMoveNormalForward) );
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is (Shift held &amp;&amp; normal forward) ||
        /// fast flag. Shift+W gives true, and TriggerMoveFastForward alone also gives true without
        /// Shift. Holding Shift+W makes the normal and fast queries both true in the same frame,
        /// while the fast trigger alone leaves the normal query false.
        /// </summary>
        public bool IsMoveFastForwardKeyPressed() => m_enableInput && ( ( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) && IsMoveNormalForwardKeyPressed() || m_isMoveFastForward);

        public bool IsMoveNormalLeftKeyPressed() => m_enableInput && ( Input.GetKey(KeyCode.A) ||Input.GetKey(KeyCode.LeftArrow) || m_isMoveNormalLeft);
        /// <summary>
        /// Same precedence as the forward case: Shift with A or the left arrow, or else the
        /// fast-left flag.
        /// </summary>
        public bool IsMoveFastLeftKeyPressed() => m_enableInput && (( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) && IsMoveNormalLeftKeyPressed() || m_isMoveFastLeft);

        public bool IsMoveNormalBackwardKeyPressed() => m_enableInput && ( Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || m_isMoveNormalBackward);
        public bool IsMoveFastBackwardKeyPressed() => m_enableInput && (( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) && IsMoveNormalBackwardKeyPressed() || m_isMoveFastBackward);

        public bool IsMoveNormalRightKeyPressed() => m_enableInput && ( Input.GetKey(KeyCode.D) ||Input.GetKey(KeyCode.RightArrow) || m_isMoveNormalRight);
        public bool IsMoveFastRightKeyPressed() => m_enableInput && ( ( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) && IsMoveNormalRightKeyPressed() || m_isMoveFastRight);

        public bool IsMoveUpKeyPressed() => m_enableInput && (m_isMoveUp ||  Input.GetKey(KeyCode.E));
        public bool IsMoveDownKeyPressed() => m_enableInput && (m_isMoveDown ||  Input.GetKey(KeyCode.Q));

        /// <summary>
        /// The sign of the scroll wheel's vertical delta picks the direction: positive zooms in,
        /// negative zooms out, and zero leaves both queries false.
        /// </summary>
        public bool IsZoomInKeyPressed() => m_enableInput && ( m_isZoomIn || Input.mouseScrollDelta.y > 0f);
        public bool IsZoomOutKeyPressed() => m_enableInput && ( m_isZoomOut || Input.mouseScrollDelta.y < 0f);

        /// <summary>
        /// Compass-direction queries also come only from trigger flags.
        /// </summary>
        public bool IsNorthDirectionKeyPressed() => m_enableInput && (m_isNorthDirection);
        public bool IsSouthDirectionKeyPressed() => m_enableInput && (m_isSouthDirection);
        public bool IsEastDirectionKeyPressed() => m_enableInput && (m_isEastDirection);
        public bool IsWestDirectionKeyPressed() => m_enableInput && (m_isWestDirection);

        /// <summary>
        /// Unlike every other query, this one ignores enableInput, so a reset trigger is reported
        /// even while input is disabled.
        /// </summary>
        public bool IsCameraResetKeyPressed() => m_isCameraReset;

        /// <summary>
        /// Each Trigger method raises one flag until the next LateUpdate; calling it again in the
        /// same frame has no further effect.
        /// </summary>
        public void TriggerRotatePressed() => m_isRotateMousePressed = true;
        public void TriggerRotateUp() => m_isRotateMouseUp = true;
        public void TriggerRotateDown() => m_isRotateMouseDown = true;
        public void TriggerMouseMovePressed() => m_isMoveMousePressed = true;
        public void TriggerMouseMoveUp() => m_isMoveMouseUp = true;
        public void TriggerMouseMoveDown() => m_isMoveMouseDown = true;

        /// <summary>
        /// A fast trigger does not also raise the normal flag for the same direction.
        /// </summary>
        public void TriggerMoveNormalForward() => m_isMoveNormalForward = true;
        public void TriggerMoveFastForward() => m_isMoveFastForward = true;
        public void TriggerMoveNormalBackward() => m_isMoveNormalBackward = true;
        public void TriggerMoveFastBackward() => m_isMoveFastBackward = true;
        public void TriggerMoveNormalRight() => m_isMoveNormalRight = true;
        public void TriggerMoveFastRight() => m_isMoveFastRight = true;
        public void TriggerMoveNormalLeft() => m_isMoveNormalLeft = true;
        public void TriggerMoveFastLeft() => m_isMoveFastLeft = true;
        public void TriggerMoveUp() => m_isMoveUp = true;
        public void TriggerMoveDown() => m_isMoveDown = true;

        public void TriggerRotateHoriAxisUpward() => m_isRotateHoriAxisUpward = true;
        public void TriggerRotateHoriAxisDownward() => m_isRotateHoriAxisDownward = true;
        public void TriggerRotateVertAxisCW() => m_isRotateVertAxisCW = true;
        public void TriggerRotateVertAxisCCW() => m_isRotateVertAxisCCW = true;

        public void TriggerZoomIn() => m_isZoomIn = true;
        public void TriggerZoomOut() => m_isZoomOut = true;

        public void TriggerNorthDirection() => m_isNorthDirection = true;
        public void TriggerSouthDirection() => m_isSouthDirection = true;
        public void TriggerEastDirection() => m_isEastDirection = true;
        public void TriggerWestDirection() => m_isWestDirection = true;

        public void TriggerCameraReset() => m_isCameraReset = true;

        /// <summary>
        /// Clears every trigger flag once per frame. Unity runs it after all Update calls, so a
        /// flag raised in Update can be read by Update code that runs later in the same frame; this
        /// code does not fix its order against other scripts' LateUpdate.
        /// </summary>
        protected virtual void LateUpdate()
        {
            m_isRotateMouseDown = false;
            m_isRotateMouseUp = false;
            m_isRotateMousePressed = false;
            m_isMoveMouseDown = false;
            m_isMoveMouseUp = false;
            m_isMoveMousePressed = false;

            m_isRotateHoriAxisUpward = false;
            m_isRotateHoriAxisDownward = false;
            m_isRotateVertAxisCW = false;
            m_isRotateVertAxisCCW = false;

            m_isMoveNormalForward = false;
            m_isMoveFastForward = false;
            m_isMoveNormalLeft = false;
            m_isMoveFastLeft = false;
            m_isMoveNormalBackward = false;
            m_isMoveFastBackward = false;
            m_isMoveNormalRight = false;
            m_isMoveFastRight = false;
            m_isMoveUp = false;
            m_isMoveDown = false;

            m_isZoomIn = false;
            m_isZoomOut = false;

            m_isNorthDirection = false;
            m_isSouthDirection = false;
            m_isEastDirection = false;
            m_isWestDirection = false;

            m_isCameraReset = false;
            
        }
    }
}
