/*
 * Turns the rig by one-finger drags, with each drag scaled to a 1920 by 1080 reference screen. It
 * remembers the last rotation, so re-enabling the motor tweens the rig back to it. Drags at or
 * below the threshold are ignored, and freezeX or freezeY block pitch or yaw.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class MobileRotateMotor : ACameraMotor
    {
        [SerializeField] private float touchRotateSpeed = 0.1f;
        [SerializeField] private float rotateDetectionThreshold = 4;

        private Vector3 m_rotateAngle;
        private Quaternion m_lastRotation;
        private Vector2 m_resolutionMultiplier;

        protected override void Awake()
        {
            base.Awake();
            // Needs base.Awake first, because that is where the controller m_anchor reads from is
            // found.
            m_lastRotation = m_anchor.rotation;
        }

        void OnEnable()
        {
            m_rig.RotateTo(m_lastRotation, true);
            // On a 960 px wide screen the x multiplier is 2, so a 3 px move counts as 6 and passes
            // the default threshold of 4.
            m_resolutionMultiplier = new Vector2(1920f / Screen.width, 1080f / Screen.height);
        }


        void Start()
        {

        }

        void Update()
        {
            m_rotateAngle = Vector3.zero;
            if ((m_input as MobileCameraInput).IsSingleFingerTouch())
            {
                Vector2 touchPosition = Vector2.zero;
                // Only a moving touch counts; other phases leave a zero delta and so cause no
                // rotation.
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    touchPosition = Input.touches[0].deltaPosition;
                }
                touchPosition.x *= m_resolutionMultiplier.x;
                touchPosition.y *= m_resolutionMultiplier.y;
                if (touchPosition.magnitude > rotateDetectionThreshold)
                {
                    if (!freezeX)
                    {
                        // Vertical drags pitch with the sign flipped; horizontal drags yaw.
                        m_rotateAngle.x = -touchPosition.y * touchRotateSpeed;
                    }
                    if (!freezeY)
                    {
                        m_rotateAngle.y = touchPosition.x * touchRotateSpeed;
                    }
                    m_rig.RotateBy(m_rotateAngle);
                    m_lastRotation = m_rig.rotation;
                }
            }

        }
    }
}
