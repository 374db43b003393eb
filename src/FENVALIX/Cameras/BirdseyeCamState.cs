/*
 * Orbit mode: the camera sits at an offset from the target and looks at it. Middle-drag pans
 * camera and target together across the ground plane, and right-drag swings the camera around the
 * target at a fixed distance. Both actions scale the mouse movement since the last frame by the
 * controller's factors, then store the current mouse position for the next frame. Pitch changes
 * are allowed only while the camera is within about 80 degrees of level. Zoom and MoveVertical
 * keep the base behaviour.
 */
using UnityEngine;

namespace FENVALIX.Cameras
{
    public class BirdseyeCamState : ACameraState
    {
        /// <summary>
        /// Pitch limits in degrees, compared against the camera pitch remapped into -180 to 180.
        /// </summary>
        const float MIN_X_ANGLE = -80f;
        const float MAX_X_ANGLE = 80f;

        /// <summary>
        /// These are read through the controller on every use, so changes to its public factors
        /// take effect without recreating the state.
        /// </summary>
        private float MOVE_FACTOR
        {
            get { return _controller._moveFactor; }
        }
        private float ROT_FACTOR
        {
            get { return _controller._rotFactor; }
        }

        public BirdseyeCamState(CameraController controller, Camera cam, Transform target)
            : base(controller, cam, target)
        {
            
        }

        public override void Enter()
        {
            base.Enter();
            _cam.transform.localPosition = _target.position + _controller._birdeyeCamOffset;
            _cam.transform.LookAt(_target);
        }
        
        public override void Move()
        {
            base.Move();
            // This is taken before the camera moves, so the target can be put back at the same
            // offset afterwards and travels with the camera.
            Vector3 camToTargetVec = _target.position - _cam.transform.position;
            // Screen vertical movement becomes world z and is then turned by the camera's yaw, so
            // panning follows the camera's heading. At yaw 0 and factor 1, a 10-pixel drag to the
            // right moves the camera 10 units toward -x.
            Vector3 d = (Input.mousePosition - _lastMousePos) * MOVE_FACTOR;
            d.z = d.y;
            d.y = 0;
            d = Quaternion.AngleAxis(_cam.transform.localEulerAngles.y, Vector3.up) * d;
            Vector3 camPos = _cam.transform.localPosition;
            camPos.x -= d.x;
            camPos.z -= d.z;
            _cam.transform.localPosition = camPos;
            _target.position = _cam.transform.position + camToTargetVec;
            _lastMousePos = Input.mousePosition;
        }

        public override void Rotate()
        {
            base.Rotate();
            Vector3 d = (Input.mousePosition - _lastMousePos) * ROT_FACTOR;
            // Orbit vector from camera to target. Rotating it and placing the camera at the target
            // minus the result keeps the distance unchanged.
            Vector3 camToTargetVec = _target.position - _cam.transform.position;
            // Horizontal mouse movement yaws around world up.
            camToTargetVec = Quaternion.AngleAxis(d.x, Vector3.up) * camToTargetVec;
            float pitchAngle = _cam.transform.localEulerAngles.x;
            // localEulerAngles.x is in 0 to 360; this maps, for example, 350 to -10 so the
            // 80-degree test also works for upward tilt.
            if (pitchAngle > 180) pitchAngle -= 360;
            // The pitch step is tested against the angle before this frame's step, so one large
            // step can carry the pitch slightly past the limit.
            if (( d.y > 0 && pitchAngle > MIN_X_ANGLE ) || (d.y < 0 && pitchAngle < MAX_X_ANGLE))
            {
                // Horizontal axis perpendicular to the view direction, used as the pitch axis.
                Vector3 camRight = Vector3.Cross(_cam.transform.forward, Vector3.up);
                camToTargetVec = Quaternion.AngleAxis(d.y, camRight) * camToTargetVec;
            }
            _cam.transform.position = _target.position - camToTargetVec;
            // Moving the camera alone does not turn it, so re-aiming here keeps the target centred
            // in view.
            _cam.transform.LookAt(_target.position);
            _lastMousePos = Input.mousePosition;
        }
    }
}
