/*
 * Base component that owns one camera setup: Awake finds or creates the anchor and rig, Start
 * snapshots them into a CameraConfig, and ApplyConfig pushes a config into the anchor, rig, camera
 * wrapper and state holder. Subclasses must fill cameraComponent, cameraStates and cameraInput in
 * their own Awake after calling base.Awake, because Start and ApplyConfig read them.
 */
using System;
using UnityEngine;

namespace FENVALIX.CameraController
{
    public abstract class ACameraController : MonoBehaviour
    {
        private const float DEFAULT_HEIGHT_OFFSET = 0f;

        /// <summary>
        /// One static field shared by every subclass, so whichever GetInstance first creates a
        /// controller fills it for all of them; Dispose sets it back to null.
        /// </summary>
        protected static ACameraController m_instance;
        protected CameraConfig m_cameraConfig;

        /// <summary>
        /// Hiding transform and gameObject behind members that throw means code holding this type
        /// can only move the controller through position, SetHeightOffset or GetTransform; inside
        /// the class base.transform is used instead.
        /// </summary>
        public new Transform transform { get => throw new AccessViolationException("not suppose to access transform directly!"); set => throw new AccessViolationException("not suppose to access transform directly!"); }
        public new GameObject gameObject { get => throw new AccessViolationException("not suppose to access gameObject's transform directly!"); set => throw new AccessViolationException("not suppose to access gameObject's transform directly!"); }

        public Vector3 position { get => base.transform.localPosition; set => base.transform.localPosition = value; }

        public CameraAnchor cameraAnchor { get; protected set; }
        public CameraRig cameraRig { get; protected set; }
        public CameraComponent cameraComponent { get; protected set; }
        public CameraStates cameraStates { get; protected set; }
        public CameraInput cameraInput { get; protected set; }

        public bool enableCameraInput { get => cameraInput.enableInput; set => cameraInput.enableInput = value; }

        public float overrideHeightOffset { get => base.transform.position.y; }

        protected virtual void Awake()
        {
            // cameraAnchor uses the anchor already in the scene, or one created here if none
            // exists.
            cameraAnchor = FindObjectOfType<CameraAnchor>();
            if(cameraAnchor == null)
            {
                cameraAnchor = GameObject.Instantiate(Resources.Load<CameraAnchor>(typeof(CameraAnchor).Name), base.transform);
            }

            // Stays null when the scene has no rig, and the subclass Awake then instantiates its
            // own rig prefab.
            cameraRig = FindObjectOfType<CameraRig>();
        }

        protected virtual void Start()
        {
            // The snapshot is taken once; GetCurrentConfig returns this same object, and
            // ApplyConfig does not replace it.
            m_cameraConfig = new CameraConfig(this.position, this.cameraRig.GetComponentInChildren<Camera>(), this.cameraRig, this.cameraAnchor, this.cameraStates.GetCurrentState());
        }

        public void ApplyConfig(CameraConfig cameraConfig)
        {
            base.transform.position = cameraConfig.controllerPosition;
            // Runs after the world position is set, so the config's height replaces the y that
            // controllerPosition gave, as a local y.
            this.SetHeightOffset(cameraConfig.height);

            cameraAnchor.ApplyConfig(cameraConfig);
            cameraRig.ApplyConfig(cameraConfig);
            cameraComponent.ApplyConfig(cameraConfig);
            cameraStates.ApplyConfig(cameraConfig);
        }

        public CameraConfig GetCurrentConfig()
        {
            return m_cameraConfig;
        }

        public void ResetHeightOffset() => this.SetHeightOffset(DEFAULT_HEIGHT_OFFSET);
        public void SetHeightOffset(float offset) => this.position = new Vector3(position.x, offset, position.z);

        public Transform GetTransform() => base.transform;

        public virtual void Dispose()
        {
            this.cameraAnchor.Dispose();
            this.cameraRig.Dispose();
            this.cameraComponent.Dispose();
            this.cameraStates.Dispose();

            m_instance = null;
            cameraAnchor = null;
            cameraRig = null;
            cameraComponent = null;
            cameraStates = null;
            cameraInput = null;
            m_cameraConfig = null;
            GameObject.Destroy(base.gameObject);
        }
    }
}
