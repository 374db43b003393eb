/*
 * Wraps a Unity Camera and changes its field of view, orthographic size, projection mode and
 * culling mask, raising an event for each change except the culling mask. The camera reference is
 * swapped through UpdateCamera, which the controllers subscribe to the rig's camera-replaced
 * event, and Dispose drops the camera and all listeners.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace FENVALIX.CameraController
{
    [Serializable]
    public class CameraComponent
    {
        public event Action<float> onFovChanged;
        public event Action<float> onOrthoSizeChanged;
        public event Action<bool> onPerspectiveChanged;

        [SerializeField] private Camera m_camera;

        public float cameraFOV => m_camera.fieldOfView;
        public float cameraOrthoSize => m_camera.orthographicSize;
        public bool isOrthographic => m_camera.orthographic;

        public CameraComponent(Camera camera)
        {
            this.UpdateCamera(camera);
        }

        public void ApplyConfig(CameraConfig cameraConfig)
        {
            // The config's zoom value is applied as a perspective field of view, without a tween.
            SetCameraFOV(cameraConfig.zoom);
            ToggleCameraPerspective(cameraConfig.isOrthographic);
            SetCameraCullingMask(cameraConfig.cullingMask);
        }

        public void SetCameraFOV(float fov, bool useTween = false)
        {
            if(useTween)
            {
                // Tweens over half a second; the event below still fires at once with the target
                // value, not with each step.
                m_camera.DOFieldOfView(fov, 0.5f);
            }
            else
            {
                // Stops any running tween on this camera without completing it, so the tween
                // cannot overwrite the value set next.
                m_camera.DOKill(false);
                m_camera.fieldOfView = fov;
            }
            onFovChanged?.Invoke(fov);
        }

        public void SetCameraOrthoSize(float size, bool useTween = false)
        {
            if(useTween)
            {
                m_camera.DOOrthoSize(size, 0.5f);
            }
            else
            {
                m_camera.DOKill(false);
                m_camera.orthographicSize = size;
            }
            onOrthoSizeChanged?.Invoke(size);
        }

        public void ToggleCameraPerspective(bool isOrthographic = true)
        {
            m_camera.orthographic = isOrthographic;
            onPerspectiveChanged?.Invoke(isOrthographic);
        }

        public void SetCameraCullingMask(int layerMask)
        {
            m_camera.cullingMask = layerMask;
        }

        public void SetCameraCullingMask(string layer)
        {
            // GetMask turns a layer name into a bit mask, for example layer index 8 gives 1 << 8 =
            // 256, so only that one layer is drawn.
            SetCameraCullingMask(LayerMask.GetMask(layer));
        }

        public void UpdateCamera(Camera newCamera)
        {
            m_camera = newCamera;
        }

        public void Dispose()
        {
            m_camera = null;
            onFovChanged = null;
            onOrthoSizeChanged = null;
            onPerspectiveChanged = null;
        }
    }
}
