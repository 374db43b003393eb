/*
 * Base class for the camera modes that CameraController switches between. Each state shares the
 * controller's camera and target and reads its tuning values from the controller. Dragging uses
 * _lastMousePos as the previous mouse position. Idle clears it to zero, and the base Move,
 * MoveVertical and Rotate seed it from the current mouse position when it is zero, so the first
 * frame of a drag gives a zero delta. Subclasses store the new mouse position after applying each
 * delta.
 */
using UnityEngine;

namespace FENVALIX.Cameras
{
    public abstract class ACameraState
    {
        protected CameraController _controller;
        protected Camera _cam;
        protected Transform _target;
        protected Vector3 _defaultPos;
        /// <summary>
        /// Vector3.zero means no drag is in progress; any other value is the mouse position from
        /// the previous frame of a drag.
        /// </summary>
        protected Vector3 _lastMousePos;

        protected ACameraState(CameraController controller, Camera cam, Transform target)
        {
            _controller = controller;
            _cam = cam;
            _target = target;
        }

        /// <summary>
        /// Clearing _lastMousePos here stops a drag begun in the previous state from causing a jump
        /// on the first frame in this one.
        /// </summary>
        public virtual void Enter()
        {
            _cam.enabled = true;
            // This is recorded on every Enter, so Reset returns the target to where it stood when
            // this state was last entered.
            _defaultPos = _target.position;
            _lastMousePos = Vector3.zero;
        }

        public virtual void Exit()
        {
            _cam.enabled = false;
        }

        /// <summary>
        /// The controller calls this on frames with no camera input, which ends any drag so the
        /// next one starts with a zero delta.
        /// </summary>
        public void Idle()
        {
            _lastMousePos = Vector3.zero;
        }

        /// <summary>
        /// This only seeds the previous position. Overrides call it first and then measure the
        /// delta against it, so the first frame of a drag moves nothing.
        /// </summary>
        public virtual void Move()
        {
            if (_lastMousePos == Vector3.zero)
                _lastMousePos = Input.mousePosition;
        }

        public virtual void MoveVertical()
        {
            if (_lastMousePos == Vector3.zero)
                _lastMousePos = Input.mousePosition;
        }

        public virtual void Rotate()
        {
            if (_lastMousePos == Vector3.zero)
                _lastMousePos = Input.mousePosition;
        }

        /// <summary>
        /// A positive (upward) scroll narrows the field of view. With factor 1, 60 becomes 59; at
        /// 30 with limits 30 to 70, a further step stays at 30.
        /// </summary>
        public virtual void Zoom(float delta)
        {
            if (delta!=0)
                _cam.fieldOfView = Mathf.Clamp(_cam.fieldOfView - delta * _controller._fovFactor, _controller._minFOV, _controller._maxFOV);
        }

        /// <summary>
        /// Enter is virtual, so the active subclass re-places the camera around the restored
        /// target; Enter also re-records _defaultPos as the same value.
        /// </summary>
        public virtual void Reset()
        {
            _target.position = _defaultPos;
            Enter();
        }
    }
}
