/*
 * Owns three camera modes that share one camera and target, and drives the active one from mouse
 * and keyboard input each frame. Start builds the states in an array indexed by TOPDOWN, BIRDSEYE
 * and INROOM and enters the top-down one. Update first turns mouse and Shift input into one action
 * on the current state, then checks keys 1 to 3 to switch modes and Escape to reset the current
 * one. The public fields at the end are tuning values the states read through their controller
 * reference each time they act.
 */
using System;
using UnityEngine;

namespace FENVALIX.Cameras
{
    public class CameraController : MonoBehaviour
    {
        public const int TOPDOWN = 0;
        public const int BIRDSEYE = 1;
        public const int INROOM = 2;

        public Camera _cam;
        public Transform _target;

        /// <summary>
        /// Indexed by the mode constants; SwitchCamState checks indexes against its length.
        /// </summary>
        protected ACameraState[] _allStates;
        protected ACameraState _state;

        /// <summary>
        /// Raised with the new index after each switch, but not when the current state is reset.
        /// </summary>
        public event Action<int> OnChangeState;

        private void Start()
        {
            // Slot order must match the constant values, since both the key handling and
            // SwitchCamState index by them.
            _allStates = new ACameraState[3];
            _allStates[TOPDOWN] = new TopdownCamState(this, _cam, _target);
            _allStates[BIRDSEYE] = new BirdseyeCamState(this, _cam, _target);
            _allStates[INROOM] = new InroomCamState(this, _cam, _target);

            _state = _allStates[TOPDOWN];
            _state.Enter();
        }

        /// <summary>
        /// Operating input is handled before switching, so on a frame with both, the old state acts
        /// first and the switch follows.
        /// </summary>
        private void Update()
        {
            CheckOperateCamInput();
            CheckSwitchCamInput();
        }

        /// <summary>
        /// The else-if chain allows one action per frame in a fixed priority: middle-button pan,
        /// right-button rotate, scroll zoom, left Shift vertical move, otherwise Idle. Holding the
        /// middle button while scrolling therefore pans without zooming.
        /// </summary>
        protected virtual void CheckOperateCamInput()
        {
            if (Input.GetMouseButton(2))
            {
                _state.Move();
            }
            else if (Input.GetMouseButton(1))
            {
                _state.Rotate();
            }
            else if (Input.mouseScrollDelta.y != 0)
            {
                _state.Zoom(Input.mouseScrollDelta.y);
            }
            else if (Input.GetKey(KeyCode.LeftShift))
            {
                _state.MoveVertical();
            }
            else
            {
                _state.Idle();
            }
        }

        /// <summary>
        /// GetKeyDown fires once per press. -1 is out of range, so Escape takes the reset branch of
        /// SwitchCamState instead of switching.
        /// </summary>
        protected virtual void CheckSwitchCamInput()
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                SwitchCamState(TOPDOWN);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                SwitchCamState(BIRDSEYE);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                SwitchCamState(INROOM);
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                SwitchCamState(-1);
            }
        }

        /// <summary>
        /// Needs Start to have run, since _allStates and _state are built there.
        /// </summary>
        public void SwitchCamState(int stateIndex)
        {
            if (stateIndex>=0 && stateIndex<_allStates.Length)
            {
                // All states share one camera, so Exit disables it and the next Enter enables it
                // again; reversing this order would leave the camera disabled. Switching to the
                // index that is already active still runs Exit and Enter, which re-places the
                // camera.
                _state.Exit();
                _state = _allStates[stateIndex];
                _state.Enter();
                if (OnChangeState!=null)
                    OnChangeState(stateIndex);
            }
            else
            {
                // Any index outside the array moves the target back to the position recorded at
                // the last Enter and re-enters the current state.
                _state.Reset();
            }
        }

        /// <summary>
        /// Each offset is added to the target position to place the camera when the matching state
        /// is entered.
        /// </summary>
        public Vector3 _topdownCamOffset = new Vector3(0, 5f, 0);
        public Vector3 _birdeyeCamOffset = new Vector3(0, 5f, -5f);
        public Vector3 _inroomCamOffset = new Vector3(0, 1.5f, 0);
        /// <summary>
        /// Field-of-view bounds for Zoom, in degrees.
        /// </summary>
        public float _minFOV = 30;
        public float _maxFOV = 70;
        public float _fovFactor = 1f;     //视野缩放系数
        public float _moveFactor = 1f;    //平动系数，数值越大动得越多，下同
        public float _rotFactor = 1f;     //旋转系数
        public float _rotLimit = 60;
        /// <summary>
        /// Height bounds used by InroomCamState.MoveVertical.
        /// </summary>
        public float _minHeight = 1.5f;
        public float _maxHeight = 2.5f;
    }
}
