/*
 * Drives a debug sphere that shows a panorama: SetTexture puts the image on the sphere's material
 * and a child camera looks at it. Awake finds that camera and the MeshRenderer, which the other
 * methods rely on. One UpdateCameraRotate overload turns the camera by pointer drag deltas, the
 * other sets it from a text angle.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    /// <summary>
    /// 全景图设置(调试效果下用的跟预览效果下的不一样，只有调试时才使用)
    /// </summary>
    public class PanoramSettingSphereItem : MonoBehaviour
    {
        public static string PrefabName = "Items/PanoramSettingSphereItem";

        //控制相机旋转速度
        float rotateSpeed = 5f;

        public Camera viewCamera;
        MeshRenderer meshRender;

        Vector3 rotateValue;

        private void Awake()
        {
            viewCamera = this.transform.GetComponentInChildren<Camera>();
            meshRender = gameObject.GetComponent<MeshRenderer>();
        }

        public void UnLoadItem()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }

        public void HideCamera()
        {

        }

        public void SetTexture(Texture2D texture2d)
        {
            if (meshRender == null)
            {
                return;
            }
            meshRender.material.mainTexture = texture2d;
        }

        //拖动相机(调试效果下用的)
        internal void UpdateCameraRotate(PointerEventData eventData)
        {
            rotateValue = viewCamera.transform.eulerAngles;
            // Vertical drag changes pitch and horizontal drag changes yaw in the opposite
            // direction, scaled by frame time and rotateSpeed; e.g. delta.y 10 at deltaTime 0.02
            // adds 10 * 0.02 * 5 = 1 degree to x.
            rotateValue.Set(rotateValue.x + eventData.delta.y * Time.deltaTime * rotateSpeed, rotateValue.y - eventData.delta.x * Time.deltaTime * rotateSpeed, rotateValue.z);
            viewCamera.transform.eulerAngles = rotateValue;
        }

        //预览效果下的相机
        public void UpdateCameraRotate(string angle)
        {
            // angle is read as two radian values separated by ';', and "0" leaves the camera as it
            // is; fewer than two parts or a non-number makes the indexing or float.Parse throw.
            if (angle == "0")
            {
                return;
            }
            Debug.Log("angle:" + angle);
            var args = angle.Split(';');
            float x = float.Parse(args[0]);
            float y = float.Parse(args[1]);

            Debug.Log(string.Format("x:{0}", x));
            Debug.Log(string.Format("y:{0}", y));
            //由弧度值换算为角度值
            x = x * -57.29578f;
            y = y * 57.29578f;

            Debug.Log(string.Format("x:{0}", x));
            Debug.Log(string.Format("y:{0}", y));
            viewCamera.transform.eulerAngles = new Vector3(x, y, viewCamera.transform.eulerAngles.z);

        }
    }
}
