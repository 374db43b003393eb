/*
 * Base class for camera behaviours. All of them share one scene-wide ACameraController, which the
 * first motor's Awake finds, and they read its anchor, rig, camera component and input through the
 * static properties. Subclasses override OnEnable and AdjustPresetValues. A subclass that
 * overrides Awake must call base.Awake, or the accessors have no controller to read.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public abstract class ACameraMotor : MonoBehaviour
    {
        #region static var
        /// <summary>
        /// Shared by every motor and null until some motor's Awake finds it, so the accessors below
        /// throw if they are used before then.
        /// </summary>
        static ACameraController m_cameraController;
        #endregion

        #region protected properties
        protected static CameraAnchor m_anchor
        {
            get
            {
                return m_cameraController.cameraAnchor;
            }
        }

        protected static CameraRig m_rig
        {
            get
            {

                return m_cameraController.cameraRig;
            }
        }

        protected static CameraComponent m_cameraComponent
        {
            get
            {
                return m_cameraController.cameraComponent;
            }
        }

        protected static CameraInput m_input
        {
            get
            {
                return m_cameraController.cameraInput;
            }
        }
        #endregion
        /// <summary>
        /// MobileRotateMotor reads these: freezeX blocks pitch from touch drags and freezeY blocks
        /// yaw.
        /// </summary>
        public bool freezeX;
        public bool freezeY;


        protected virtual void Awake()
        {
            if (m_cameraController == null)
            {
                m_cameraController = FindObjectOfType<ACameraController>();
            }
        }

        public virtual void OnEnable()
        {
        }

        public virtual void AdjustPresetValues(CameraConfig config) { }
    }

}
