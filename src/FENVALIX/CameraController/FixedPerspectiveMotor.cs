/*
 * Each time it is enabled, passes its serialized isOrthographic flag to the camera component's
 * ToggleCameraPerspective.
 */
using UnityEngine;

namespace FENVALIX.CameraController
{
    public class FixedPerspectiveMotor : ACameraMotor
    {
        [SerializeField] private bool isOrthographic;

        public override void OnEnable()
        {
            base.OnEnable();
            m_cameraComponent.ToggleCameraPerspective(isOrthographic);
        }
    }
}
