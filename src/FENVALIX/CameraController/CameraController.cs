/*
 * Desktop controller: GetInstance lazily creates it on a new GameObject named after the namespace,
 * and Awake completes the base setup by loading the CameraRig prefab from Resources when the scene
 * has none, then taking the camera, states and input from the rig's children.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class CameraController : ACameraController
    {
        public static ACameraController GetInstance()
        {
            if(m_instance == null)
            {
                m_instance = new GameObject(typeof(CameraController).Namespace).AddComponent<CameraController>();
            }
            return ACameraController.m_instance;
        }

        protected override void Awake()
        {
            base.Awake();

            if(cameraRig == null)
            {
                cameraRig = GameObject.Instantiate(Resources.Load<CameraRig>(typeof(CameraRig).Name), GetTransform());
            }
            cameraComponent = new CameraComponent(this.cameraRig.GetComponentInChildren<Camera>());
            cameraStates = this.cameraRig.GetComponentInChildren<CameraStates>();
            cameraInput = this.cameraRig.GetComponentInChildren<CameraInput>();
           
            cameraRig.onCameraReplaced += cameraComponent.UpdateCamera;
        }
    }
}
