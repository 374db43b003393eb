/*
 * Straight-down mode: on Enter the camera sits at the top-down offset from the target and looks at
 * it, and middle-drag pans camera and target together. Only Move and Enter are overridden;
 * rotation, vertical movement and zoom use the base behaviour.
 */
using UnityEngine;

namespace FENVALIX.Cameras
{
    public class TopdownCamState : ACameraState
    {
        private float MOVE_FACTOR
        {
            get { return _controller._moveFactor; }
        }

        public TopdownCamState(CameraController controller, Camera cam, Transform target)
            : base(controller, cam, target)
        {

        }

        public override void Enter()
        {
            base.Enter();
            _cam.transform.localPosition = _target.position + _controller._topdownCamOffset;
            _cam.transform.LookAt(_target);
        }

        public override void Move()
        {
            base.Move();
            // Screen x maps to world x and screen y to world z without regard to camera yaw. The
            // camera moves opposite the drag, and the target is then set beneath it at height
            // zero.
            Vector3 d = (Input.mousePosition - _lastMousePos) * MOVE_FACTOR;
            Vector3 camPos = _cam.transform.localPosition;
            camPos.x -= d.x;
            camPos.z -= d.y;
            _cam.transform.localPosition = camPos;

            camPos.y = 0;
            _target.position = camPos;
            
            _lastMousePos = Input.mousePosition;
        }
    }
}
