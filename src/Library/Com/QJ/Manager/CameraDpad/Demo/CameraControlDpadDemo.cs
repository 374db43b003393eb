/*
 * A Unity demo component: Start wires the shared mobile camera controller into a d-pad controller
 * and shows whether camera input is on, Update writes the touch count to a label every frame, and
 * a UI action toggles camera input.
 */
using FENVALIX.CameraController;
using FENVALIX.MobileCameraController;
using UnityEngine;
using UnityEngine.UI;

namespace Library.Com.QJ.Manager.CameraDpad.Demo
{
    public class CameraControlDpadDemo : MonoBehaviour
    {
        private CameraControlDpadController mMobileCameraControlController;

        [SerializeField]
        private Text textTouchCount = null;

        [SerializeField]
        private Text textInputEnabled = null;

        private ACameraController mCameraController
        {
            get
            {
                return MobileCameraController.GetInstance();
            }
        }

        private void Start()
        {
            mMobileCameraControlController = new CameraControlDpadController(mCameraController, null);

            textInputEnabled.text = "Input enabled: " + mCameraController.enableCameraInput;
        }

        private void Update()
        {
            // Shows how many touches the system thinks we have
            textTouchCount.text = "touch count: " + Input.touchCount;

        }

        public void ToggleInputEnabledStatus()
        {
            // Flips the flag on the shared singleton, so every user of it sees the change, then
            // rewrites the label to match.
            mCameraController.enableCameraInput = !mCameraController.enableCameraInput;
            textInputEnabled.text = "Input enabled: " + mCameraController.enableCameraInput;
        }
    }
}
