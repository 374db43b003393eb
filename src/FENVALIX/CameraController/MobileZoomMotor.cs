/*
 * Zooms by pinching. The change in distance between two fingers, measured in 1920 by 1080
 * reference pixels, is subtracted from the camera's field of view, which is held between 30 and
 * 70.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class MobileZoomMotor : ACameraMotor
    {
        #region const
        private const float MIN_FOV_PERCENTAGE = 30f;
        private const float MAX_FOV_PERCENTAGE = 70f;
        #endregion
        #region param

        [SerializeField] private float pinchZoomSpeed = 0.1f;

        #endregion

        #region temp var
        private Vector2 m_resolutionMultiplier;

        #endregion
        #region MonoBehavior

        void OnEnable()
        {
            m_resolutionMultiplier = new Vector2(1920f / Screen.width, 1080f / Screen.height);
        }

        void Update()
        {
            if ((m_input as MobileCameraInput).IsDoubleFingerTouch())
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Position minus deltaPosition gives where each finger was on the last frame.
                var preTouchZeroPos = (touchZero.position - touchZero.deltaPosition) * m_resolutionMultiplier;
                var preTouchOnePos = (touchOne.position - touchOne.deltaPosition) * m_resolutionMultiplier;

                var curTouchZeroPos = touchZero.position * m_resolutionMultiplier;
                var curTouchOnePos = touchOne.position * m_resolutionMultiplier;

                float preTouchDeltaMag = (preTouchZeroPos - preTouchOnePos).magnitude;

                float curTouchDeltaMag = (curTouchZeroPos - curTouchOnePos).magnitude;
                float deltaMagnitudeDiff = curTouchDeltaMag - preTouchDeltaMag;
                // Spreading the fingers lowers the field of view. For example, a distance growing
                // from 400 to 450 gives 50, times 0.1 is 5, so 60 becomes 55. The clamp then keeps
                // the result between the two limits.
                m_cameraComponent.SetCameraFOV(Mathf.Clamp(m_cameraComponent.cameraFOV - deltaMagnitudeDiff * pinchZoomSpeed, MIN_FOV_PERCENTAGE, MAX_FOV_PERCENTAGE), false);
            }
        }
        #endregion
    }
}
