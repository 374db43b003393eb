/*
 * First-person mode: the camera starts at the in-room offset above the target with no rotation.
 * Right-drag turns it in place and middle-drag moves it across the floor. The arrow keys raise or
 * lower it within the controller's height limits while the controller routes vertical input here.
 * Unlike orbit mode, the target is not circled: after each move it is placed directly under the
 * camera at height zero, so the next Enter places the camera relative to that point. The mouse
 * methods share the base drag bookkeeping, while MoveVertical reads only the keyboard.
 */
using UnityEngine;

namespace FENVALIX.Cameras
{
    public class InroomCamState : ACameraState
    {
        /// <summary>
        /// These are read through the controller on every use, so changes to its public fields
        /// apply at once.
        /// </summary>
        private float MOVE_FACTOR
        {
            get { return _controller._moveFactor; }
        }
        private float ROT_FACTOR
        {
            get { return _controller._rotFactor; }
        }
        private float ROT_LIMIT
        {
            get { return _controller._rotLimit; }
        }

        private float MIN_HEIGHT
        {
            get { return _controller._minHeight; }
        }
        private float MAX_HEIGHT
        {
            get { return _controller._maxHeight; }
        }


        public InroomCamState(CameraController controller, Camera cam, Transform target)
            : base(controller, cam, target)
        {

        }

        public override void Enter()
        {
            base.Enter();
            _cam.transform.localPosition = _target.position + _controller._inroomCamOffset;
            // Identity rotation levels the camera and faces it along world +z, dropping any tilt
            // from the previous state.
            _cam.transform.rotation = Quaternion.identity;
        }

        public override void Rotate()
        {
            base.Rotate();
            // Moving the mouse up lowers the x angle, which tilts the view upward, and moving
            // right raises the yaw. With factor 1, a 5-pixel upward move changes the x angle by -5
            // degrees.
            Vector3 d = (Input.mousePosition - _lastMousePos) * ROT_FACTOR;
            Vector3 rotEular = _cam.transform.eulerAngles;
            rotEular.x -= d.y;
            rotEular.y += d.x;
            _cam.transform.eulerAngles = rotEular;

            _lastMousePos = Input.mousePosition;
        }

        public override void Move()
        {
            base.Move();
            // Same pan mapping as orbit mode: screen y becomes world z and is turned by the
            // camera's yaw, and the camera moves opposite the drag.
            Vector3 d = (Input.mousePosition - _lastMousePos) * MOVE_FACTOR;
            d.z = d.y;
            d.y = 0;
            d = Quaternion.AngleAxis(_cam.transform.localEulerAngles.y, Vector3.up) * d;
            Vector3 camPos = _cam.transform.localPosition;
            camPos.x -= d.x;
            camPos.z -= d.z;

            _cam.transform.localPosition = camPos;            
            // Height is zeroed only on the copy given to the target, so the target stays on the
            // floor under the camera while the camera keeps its height.
            camPos.y = 0;
            _target.position = camPos;

            
            _lastMousePos = Input.mousePosition;
        }

        /// <summary>
        /// Does not call the base method, so the drag origin is left untouched. The controller
        /// calls this only while left Shift is held and no mouse action takes priority.
        /// </summary>
        public override void MoveVertical()
        {
            Vector3 pos = _cam.transform.localPosition;
            if (Input.GetKey(KeyCode.UpArrow))
            {
                // Moves 0.01 per frame, so speed depends on frame rate; for example, 2.495 rises
                // to 2.505 and is clamped to the default maximum of 2.5.
                pos.y = Mathf.Clamp(pos.y + 0.01f, MIN_HEIGHT, MAX_HEIGHT);
                _cam.transform.localPosition = pos;
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                pos.y = Mathf.Clamp(pos.y - 0.01f, MIN_HEIGHT, MAX_HEIGHT);
                _cam.transform.localPosition = pos;
            }
        }
    }
}
