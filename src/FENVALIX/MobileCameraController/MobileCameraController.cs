/*
 * Mobile controller, built the same way as CameraController but loading the rig prefab named
 * "MobileCameraRig" and taking a MobileCameraInput from the rig as its input. Its GetInstance
 * checks the same static m_instance as CameraController, so if the desktop controller was created
 * first, this returns that object.
 */
using UnityEngine;

namespace FENVALIX.MobileCameraController
{
    public class MobileCameraController : CameraController.ACameraController
    {
        public static CameraController.ACameraController GetInstance()
        {
            if(m_instance == null)
            {
                m_instance = new GameObject(typeof(MobileCameraController).Namespace).AddComponent<MobileCameraController>();
            }
            return m_instance;
        }

        protected override void Awake()
        {
            base.Awake();

            if(cameraRig == null)
            {
                cameraRig = GameObject.Instantiate(Resources.Load<CameraController.CameraRig>("Mobile" + typeof(CameraController.CameraRig).Name), GetTransform());
            }

            cameraComponent = new CameraController.CameraComponent(this.cameraRig.GetComponentInChildren<Camera>());
            cameraStates = this.cameraRig.GetComponentInChildren<CameraController.CameraStates>();
            cameraInput = this.cameraRig.GetComponentInChildren<CameraController.MobileCameraInput>();

            cameraRig.onCameraReplaced += cameraComponent.UpdateCamera;
        }
    }
}
