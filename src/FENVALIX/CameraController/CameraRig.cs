/*
 * Moves and turns the camera's parent transform and tells listeners about each change. Instant
 * calls first kill any DOTween tween running on the transform, then set the value and raise the
 * change events and the completion events. Tweened calls run for 0.5 seconds and raise change
 * events on each update. MoveBy goes through the CharacterController instead, so collisions can
 * stop it. The position setter writes the transform directly and raises no event.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace FENVALIX.CameraController
{
    public class CameraRig : MonoBehaviour
    {
        #region Events

        /// <summary>
        /// onPositionChanged and onYPositionChanged fire together from NotifyPositionChanged. The
        /// rotation and both direction events fire together from NotifyRotationChanged. The tweened
        /// MoveToX/Y/Z raise onPositionChanged alone.
        /// </summary>
        public event Action<Vector3> onPositionChanged;
        public event Action<Quaternion> onRotationChanged;
        public event Action<Vector3> onForwardDirChanged;
        public event Action<Vector3> onRightDirChanged;
        public event Action<float> onYPositionChanged;
        public event Action<Camera> onCameraReplaced;

        /// <summary>
        /// Raised when a MoveTo or RotateTo finishes: at once on the instant path, or in the
        /// tween's OnComplete. Moves pass the requested position; rotations pass the local rotation
        /// actually reached.
        /// </summary>
        public event Action<Vector3> positionMovementCompleted;
        public event Action<Quaternion> rotationMovementCompleted;

        #endregion

        #region inspector variables
        [SerializeField] private Camera m_camera;
        [SerializeField] private CharacterController m_characterController;

        public float minCameraHeight;
        public float maxCameraHeight;
        #endregion

        #region property

        /// <summary>
        /// Hides Component.gameObject for code holding a CameraRig reference, since both get and
        /// set throw AccessViolationException. Code typed as Component or MonoBehaviour still
        /// reaches the real object, and inside the class base.gameObject does, as ToggleCameraRig
        /// shows.
        /// </summary>
        public new GameObject gameObject
        {
            get
            {
                throw new System.AccessViolationException("not suppose to access gameObject's transform directly!");
            }
            set
            {
                throw new System.AccessViolationException("not suppose to access gameBbject's transform directly!");
            }
        }

        /// <summary>
        /// Position and rotation are local to the rig's parent. Setting position neither stops a
        /// running tween nor raises onPositionChanged.
        /// </summary>
        public Vector3 position
        {
            get
            {
                return transform.localPosition;
            }
            set
            {
                transform.localPosition = value;
            }
        }

        public Quaternion rotation
        {
            get
            {
                return transform.localRotation;
            }
        }

        /// <summary>
        /// World-space axes, unlike position and rotation, which are local.
        /// </summary>
        public Vector3 forwardDir
        {
            get
            {
                return transform.forward;
            }
        }

        public Vector3 rightDir
        {
            get
            {
                return transform.right;
            }
        }

        public Vector3 upDir
        {
            get
            {
                return transform.up;
            }
        }

        public Camera camera
        {
            get
            {
                return m_camera;
            }
        }

        public float yPosition
        {
            get
            {
                return transform.localPosition.y;
            }
        }

        /// <summary>
        /// Write-only switch for the CharacterController that MoveBy moves through.
        /// </summary>
        public bool enableCharacterController
        {
            set
            {
                m_characterController.enabled = value;
            }
        }
        #endregion


        #region MonoBehavior

        private void Start()
        {

        }
        #endregion



        #region public methods
        public void ToggleCameraRig(bool show)
        {
            base.gameObject.SetActive(show);
        }

        /// <summary>
        /// Applies a saved pose instantly, position first and then rotation, each raising its
        /// change and completion events.
        /// </summary>
        public void ApplyConfig(CameraConfig cameraConfig)
        {
            MoveTo(cameraConfig.position);
            RotateTo(cameraConfig.rotation);
        }

        /// <summary>
        /// CharacterController.Move can stop short on collision, so the event reports where the rig
        /// actually ended up, not position plus delta.
        /// </summary>
        public void MoveBy(Vector3 delta)
        {
            m_characterController.Move(delta);
            NotifyPositionChanged();
        }

        /// <summary>
        /// On the instant path, DOKill stops every tween on this transform, rotations included, so
        /// none can pull the transform away on its next step. positionMovementCompleted fires
        /// before the callback.
        /// </summary>
        public void MoveTo(Vector3 position, bool useTween = false, Action<Vector3> onCompletedEvent = null)
        {
            if (useTween)
            {
                transform.DOLocalMove(position, 0.5f).OnUpdate(NotifyPositionChanged).OnComplete(() =>
                {
                    positionMovementCompleted?.Invoke(position);
                    onCompletedEvent?.Invoke(position);
                });
            }
            else
            {
                transform.DOKill();
                transform.localPosition = position;
                NotifyPositionChanged();
                positionMovementCompleted?.Invoke(position);
                onCompletedEvent?.Invoke(position);
            }
        }

        /// <summary>
        /// As MoveTo, but also aims the rig at lookAtTargetPos, a world position. In the tweened
        /// path each update starts a tweened LookAt from the current spot. The instant path moves
        /// first and then turns, so the aim is taken from the new position.
        /// </summary>
        public void MoveTo(Vector3 position, Vector3 lookAtTargetPos, bool useTween, Action<Vector3> onCompletedEvent = null)
        {
            if (useTween)
            {
                transform.DOLocalMove(position, 0.5f).OnUpdate(() =>
                {
                    LookAt(lookAtTargetPos, true);
                    NotifyPositionChanged();
                }).OnComplete(() =>
                {
                    positionMovementCompleted?.Invoke(position);
                    onCompletedEvent?.Invoke(position);
                });
            }
            else
            {
                transform.DOKill();
                transform.localPosition = position;
                LookAt(lookAtTargetPos);
                NotifyPositionChanged();
                positionMovementCompleted?.Invoke(position);
                onCompletedEvent?.Invoke(position);
            }
        }

        /// <summary>
        /// Changes one local axis. The tweened branch raises only onPositionChanged, on each update
        /// and at the end. The instant branch goes through MoveTo and raises the full set of
        /// position and completion events.
        /// </summary>
        public void MoveToX(float x, bool useTween = false)
        {
            if (useTween)
            {
                transform.DOLocalMoveX(x, 0.5f).OnUpdate(() =>
                {
                    onPositionChanged?.Invoke(position);
                }).OnComplete(() =>
                {
                    onPositionChanged?.Invoke(position);
                });
            }
            else
            {
                MoveTo(new Vector3(x, transform.localPosition.y, transform.localPosition.z));
            }
        }

        public void MoveToY(float y, bool useTween = false)
        {
            if (useTween)
            {
                transform.DOLocalMoveY(y, 0.5f).OnUpdate(() =>
                {
                    onPositionChanged?.Invoke(position);
                }).OnComplete(() =>
                {
                    onPositionChanged?.Invoke(position);
                });
            }
            else
            {
                MoveTo(new Vector3(transform.localPosition.x, y, transform.localPosition.z));
            }
        }

        public void MoveToZ(float z, bool useTween = false)
        {
            if (useTween)
            {
                transform.DOLocalMoveZ(z, 0.5f).OnUpdate(() =>
                {
                    onPositionChanged?.Invoke(position);
                }).OnComplete(() =>
                {
                    onPositionChanged?.Invoke(position);
                });
            }
            else
            {
                MoveTo(new Vector3(transform.localPosition.x, transform.localPosition.y, z));
            }
        }

        /// <summary>
        /// Adds pitch and yaw to the current local Euler angles and drops roll. localEulerAngles
        /// reports x in 0..360, so values above 270 are shifted down by 360 to read as negative
        /// pitch before clamping to -80..80. For example, 350 plus 5 gives 355, which becomes -5;
        /// 10 plus 75 gives 85, which is clamped to 80. Yaw is not limited.
        /// </summary>
        public void RotateBy(Vector3 deltaAngle)
        {
            Vector3 newAngle = transform.localEulerAngles;
            newAngle.x += deltaAngle.x;
            newAngle.y += deltaAngle.y;
            newAngle.z = 0;
            if (newAngle.x > 270)
            {
                newAngle.x -= 360;
            }
            if (newAngle.x < -80)
            {
                newAngle.x = -80;
            }
            else if (newAngle.x > 80)
            {
                newAngle.x = 80;
            }
            transform.localEulerAngles = (newAngle);
            NotifyRotationChanged();
        }

        /// <summary>
        /// Completion events carry transform.localRotation after the turn, not the Euler argument.
        /// The callback runs before rotationMovementCompleted, the reverse of MoveTo's order.
        /// </summary>
        public void RotateTo(Vector3 eulerAngle, bool useTween = false, Action<Quaternion> onCompletedEvent = null)
        {
            if (useTween)
            {
                transform.DOLocalRotate(eulerAngle, 0.5f).OnUpdate(() =>
                {
                    NotifyRotationChanged();
                }).OnComplete(() =>
                {
                    onCompletedEvent?.Invoke(transform.localRotation);
                    rotationMovementCompleted?.Invoke(transform.localRotation);
                });
                ;
            }
            else
            {
                transform.DOKill();
                transform.localEulerAngles = eulerAngle;
                NotifyRotationChanged();
                onCompletedEvent?.Invoke(transform.localRotation);
                rotationMovementCompleted?.Invoke(transform.localRotation);
            }
        }

        public void RotateToLocal(Vector3 eulerAngle, bool useTween = false, Action<Quaternion> onCompletedEvent = null)
        {
            if (useTween)
            {
                transform.DOLocalRotate(eulerAngle, 0.5f).OnUpdate(() =>
                {
                    NotifyRotationChanged();
                }).OnComplete(() =>
                {
                    onCompletedEvent?.Invoke(transform.localRotation);
                    rotationMovementCompleted?.Invoke(transform.localRotation);
                }); ;
            }
            else
            {
                transform.DOKill();
                transform.localEulerAngles = eulerAngle;
                NotifyRotationChanged();
                onCompletedEvent?.Invoke(transform.localRotation);
                rotationMovementCompleted?.Invoke(transform.localRotation);
            }
        }

        /// <summary>
        /// Quaternion form, with the same tween length and event order as the Euler version.
        /// </summary>
        public void RotateTo(Quaternion rotation, bool useTween = false, Action<Quaternion> onCompletedEvent = null)
        {
            if (useTween)
            {
                transform.DOLocalRotateQuaternion(rotation, 0.5f).OnUpdate(() =>
                {
                    NotifyRotationChanged();
                }).OnComplete(() =>
                {
                    onCompletedEvent?.Invoke(transform.localRotation);
                    rotationMovementCompleted?.Invoke(transform.localRotation);
                });
            }
            else
            {
                transform.DOKill();
                transform.localRotation = rotation;
                NotifyRotationChanged();
                onCompletedEvent?.Invoke(transform.localRotation);
                rotationMovementCompleted?.Invoke(transform.localRotation);
            }
        }

        /// <summary>
        /// Turns the rig to face a world position. The tweened branch raises rotation events on
        /// each update but no completion event. The instant branch kills running tweens first.
        /// </summary>
        public void LookAt(Vector3 anchorPosition, bool useTween = false)
        {
            if (useTween)
            {
                transform.DOLookAt(anchorPosition, 0.5f).OnUpdate(() =>
                {
                    NotifyRotationChanged();
                });
            }
            else
            {
                transform.DOKill();
                transform.LookAt(anchorPosition);
                NotifyRotationChanged();
            }
        }

        /// <summary>
        /// Every position change goes through here so that listeners to the full position and
        /// listeners to the height alone stay in step.
        /// </summary>
        private void NotifyPositionChanged()
        {
            onPositionChanged?.Invoke(position);
            onYPositionChanged?.Invoke(yPosition);
        }

        /// <summary>
        /// A change in rotation also changes the forward and right axes, so all three events fire
        /// together.
        /// </summary>
        private void NotifyRotationChanged()
        {
            onRotationChanged?.Invoke(rotation);
            onForwardDirChanged?.Invoke(forwardDir);
            onRightDirChanged?.Invoke(rightDir);
        }

        /// <summary>
        /// newCamera must not be null, since its transform is read right after. The old camera's
        /// GameObject is destroyed only when a different camera comes in, so passing the current
        /// camera just re-seats it under the rig.
        /// </summary>
        public void ReplaceCamera(Camera newCamera)
        {
            if (m_camera != null && m_camera != newCamera)
            {
                Destroy(m_camera.gameObject);
            }

            m_camera = newCamera;
            var cameraTransform = m_camera.transform;
            // worldPositionStays is false so the camera keeps its local setup under the rig; the
            // lines after it then snap it to the rig's own position with no local rotation.
            cameraTransform.SetParent(transform, false);
            cameraTransform.localPosition = Vector3.zero;
            cameraTransform.localRotation = Quaternion.identity;
            cameraTransform.localScale = Vector3.one;
            onCameraReplaced?.Invoke(m_camera);
        }

        /// <summary>
        /// Drops the camera and controller references and clears every event's subscribers.
        /// Afterwards MoveBy and enableCharacterController have no controller to use, and nothing
        /// hears further changes.
        /// </summary>
        public void Dispose()
        {
            m_camera = null;
            m_characterController = null;
            onPositionChanged = null;
            onRotationChanged = null;
            onForwardDirChanged = null;
            onRightDirChanged = null;
            onYPositionChanged = null;
            onCameraReplaced = null;
            positionMovementCompleted = null;
            rotationMovementCompleted = null;
        }
        #endregion
    }
}
