/*
 * Moves a small preview camera that renders the panorama into a render texture; callers set its
 * position, its rotation or both at once.
 */
using UnityEngine;

namespace _Test.SyraTro
{
    /// <summary>
    /// 点位预览小相机，用于将全景图灌取到render texture中
    /// </summary>
    public class PointPreviewCamera : MonoBehaviour
    {
        public static string PrefabName = "Items/PointPreviewCamera";

        public void UpdatePosition(Vector3 pos)
        {
            transform.position = pos;
        }
        public void UpdateRotation(Vector3 rot)
        {
            //解决braid_225.jpg图片上黑线的问题
            //后改为：把360度换为0-360度之间
            if (rot.x < 90)
            {
                rot.Set(rot.x + 360, rot.y, rot.z);
            }
            transform.eulerAngles = rot;
        }
        /// <summary>
        /// Same pitch change as UpdateRotation, with the position set before the rotation.
        /// </summary>
        public void UpdatePosRot(Vector3 pos, Vector3 rot)
        {
            //解决braid_225.jpg图片上黑线的问题
            //后改为：把360度换为0-360度之间
            if (rot.x < 90)
            {
                rot.Set(rot.x + 360, rot.y, rot.z);
            }

            transform.position = pos;
            transform.eulerAngles = rot;
        }
    }
}
