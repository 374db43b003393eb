/*
 * Static helpers for the exhibition hall: UI hit testing under the pointer, renderer bounds
 * measured in an object's own frame, random ids, colour string normalization, hierarchy paths,
 * share links, and texture-coordinate picking on the VR_360 object. The name and id lookups read
 * the static lists in ExhibitionHallConst, so those lists must be assigned first. Each lookup
 * scans records in order, returns the first match, and falls back to 0 or an empty string. The two
 * VR_360 helpers temporarily disable the parent's colliders and add a MeshCollider and a
 * VR360ClickTextureCoord component, then undo both before returning.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;

namespace FENVALIX.ExhibitionHall
{
    public class ExhibitionHallTool
    {
        /// <summary>
        /// 判断是否点击UI
        /// </summary>
        public static bool IsClickUI()
        {
            //函数调用时当前的鼠标位置
            PointerEventData mouseData = new PointerEventData(EventSystem.current);
            mouseData.position = Input.mousePosition;

            //检测UGUI 
            GraphicRaycaster Rayer = GameObject.FindObjectOfType<GraphicRaycaster>();
            // Only the first GraphicRaycaster found in the scene is queried. With none present,
            // the pointer counts as not over UI.
            if (Rayer == null) return false;

            List<RaycastResult> res = new List<RaycastResult>();
            Rayer.Raycast(mouseData, res);
            if (res.Count != 0)
                return true;

            return false;
        }

        /// <summary>
        /// 获取包围盒，不受原始位置角度缩放影响
        /// </summary>
        public static Bounds GetMeshBounds(Transform target)
        {
            // The transform is saved, then reset to the origin, identity rotation and unit local
            // scale, so that the world-aligned Renderer.bounds come out in the object's own
            // unrotated, unscaled frame.
            Vector3 originPos = target.position;
            Quaternion originQua = target.rotation;
            Vector3 originScale = target.localScale;

            target.position = Vector3.zero;
            target.rotation = Quaternion.identity;
            target.localScale = Vector3.one;

            Vector3 center = Vector3.zero;
            List<Renderer> renders = new List<Renderer>();
            renders.AddRange(target.GetComponentsInChildren<Renderer>());
            foreach (Renderer render in renders)
            {
                center += render.bounds.center;
            }
            // The mean of the renderer centres seeds a zero-size Bounds at a point inside the
            // group, so Encapsulate grows from there rather than from the world origin.
            center /= renders.Count;

            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (Renderer render in renders)
            {
                bounds.Encapsulate(render.bounds);
            }
            // Only the saved position is added back; the extents stay unrotated and unscaled.
            // Example: a child spanning 0..2 on x, with the object at x=10, gives center x=11 and
            // size x=2.
            bounds.center += originPos;

            target.position = originPos;
            target.rotation = originQua;
            target.localScale = originScale;

            return bounds;
        }

        public static long NewId()
        {
            // Uses the first eight bytes of a fresh GUID as a 64-bit integer, so ids are random
            // rather than sequential and can be negative.
            return BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
        }

        /// <summary>
        /// 判断当前是否是windows平台
        /// </summary>
        public static bool IsWindowsPlatform { get => false; }

        /// <summary>
        /// 判断是否是编辑板
        /// </summary>
        public static bool IsEditor { get => false; }

        /// <summary>
        /// 判断是否是手机平台
        /// </summary>
        public static bool IsMobilePlat { get => true; }

        public static string GetTriggerTypeNameById(long triggerTypeId)
        {
            // Despite the trigger naming, this method searches the commodity type list. The first
            // record whose id matches wins, and a miss returns an empty string.
            foreach (CommodityTypeVO item in ExhibitionHallConst.COMMODITY_TYPE_LIST.records)
            {
                if (triggerTypeId == item.id)
                {
                    return item.name;
                }
            }
            return string.Empty;
        }

        public static long GetTriggerTypeIdByName(string typeName)
        {
            // The reverse of the lookup above, over the same list. The name comparison is exact
            // and case-sensitive, and a miss returns 0.
            foreach (CommodityTypeVO commodityType in ExhibitionHallConst.COMMODITY_TYPE_LIST.records)
            {
                if (typeName == commodityType.name)
                {
                    return commodityType.id;
                }
            }
            return 0;
        }

        public static long GetSiteTypeIdByName(string typeName)
        {
            // The site type lookups differ only in their key (name or id) and what they return;
            // the two Code variants return the record's code.
            foreach (SiteTypeBackVO item in ExhibitionHallConst.SITE_TYPE_LIST.records)
            {
                if (item.name == typeName)
                {
                    return item.id;
                }
            }
            return 0;
        }

        public static string GetSiteTypeNameById(long typeId)
        {
            foreach (SiteTypeBackVO item in ExhibitionHallConst.SITE_TYPE_LIST.records)
            {
                if (item.id == typeId)
                {
                    return item.name;
                }
            }
            return string.Empty;
        }

        public static string GetSiteTypeCodeByName(string typeName)
        {
            foreach (SiteTypeBackVO item in ExhibitionHallConst.SITE_TYPE_LIST.records)
            {
                if (item.name == typeName)
                {
                    return item.code;
                }
            }
            return string.Empty;
        }

        public static string GetSiteCodeById(long typeId)
        {
            foreach (SiteTypeBackVO item in ExhibitionHallConst.SITE_TYPE_LIST.records)
            {
                if (item.id == typeId)
                {
                    return item.code;
                }
            }
            return string.Empty;
        }

        public static long GetSpaceTypeIdByName(string typeName)
        {
            foreach (SpaceTypeVO item in ExhibitionHallConst.SPACE_TYPE_LIST.records)
            {
                if (item.name == typeName)
                {
                    return item.id;
                }
            }
            return 0;
        }

        public static string GetSpaceTypeNameById(long typeId)
        {
            foreach (SpaceTypeVO item in ExhibitionHallConst.SPACE_TYPE_LIST.records)
            {
                if (item.id == typeId)
                {
                    return item.name;
                }
            }
            return string.Empty;
        }

        public static Color GetColorByString(string htmlColorStr)
        {
            Color color;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // Pads the input to a nine-character #RRGGBBAA string: missing colour digits become 0
            // and missing alpha digits become F. Example: "FF4" becomes "#FF4" (lenth 4); then
            // i=4..6 append 0 and i=7..8 append F, giving "#FF4000FF".
            int lenth = htmlColorStr.Length;
            if (!htmlColorStr.StartsWith("#"))
            {
                stringBuilder.Append("#");
                lenth += 1;
            }
            stringBuilder.Append(htmlColorStr);
            // Input of nine or more characters is left as is. A six-digit "FF4B00" gains only "#"
            // and the alpha digits "FF".
            if (lenth < 9)
            {
                for (int i = lenth; i < 9; i++)
                {
                    if (i < 7) { stringBuilder.Append("0"); }
                    else { stringBuilder.Append("F"); }
                }
            }
            // If Unity cannot parse the padded string, opaque white is returned instead of an
            // error.
            if (ColorUtility.TryParseHtmlString(stringBuilder.ToString(), out color))
            {
                return color;
            }
            return Color.white;
        }

        /// <summary>
        /// 将网页返回的带透明度的16进制颜色数据校正为让Unity识别的格式
        /// 网页传来的颜色例：“FF4B00FF”
        /// unity需要的格式：“#FF4B00FF”
        /// </summary>
        public static string CorrectHtmlColor(string sourceHtmlColor)
        {
            // Round-trips through GetColorByString, so the output is "#" plus eight uppercase hex
            // digits, and unparsable input comes back as "#FFFFFFFF".
            return "#" + ColorUtility.ToHtmlStringRGBA(GetColorByString(sourceHtmlColor));
        }

        public static string GetGameObjectPath(Transform transform)
        {
            string path = transform.name;
            // Walks up to the root, prepending each parent's name: a Leaf under Child under Root
            // gives Root/Child/Leaf. Siblings with the same name produce identical paths.
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path;
        }

        public static string CreateShareH5Url(long id, int type)
        {
            // Example: id 42 and type 1 give H5_URL followed by "42&type=1".
            return ExhibitionHallConst.H5_URL + id + "&type=" + type;
        }

        public static string CreateShareSiteUrl(long id)
        {
            return ExhibitionHallConst.WEBGL_URL + id;
        }

        /// <summary>
        /// 点击VR_360的UV
        /// </summary>
        public static bool GetVR360MouseClickUVWithMousePos(GameObject clickGo, Vector3 mousePos, out Vector2 uv)
        {
            uv = Vector2.zero;
            // Only an object named exactly VR_360 is handled; any other object returns false with
            // uv left at zero.
            if (clickGo.name != "VR_360") return false;
            // All colliders under the parent, including clickGo's own, are disabled for the whole
            // pick and enabled again afterwards.
            Collider[] colliders = clickGo.transform.parent.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
            MeshCollider meshCollider = clickGo.AddComponent<MeshCollider>();
            VR360ClickTextureCoord clickTexture = clickGo.AddComponent<VR360ClickTextureCoord>();
            Ray ray = Camera.main.ScreenPointToRay(mousePos);
            // The material's _Rotation float is passed with the ray to GetTextureCoord, and that
            // call's boolean becomes this method's result.
            float rotaion = clickGo.GetComponent<Renderer>().material.GetFloat("_Rotation");
            bool result = clickTexture.GetTextureCoord(ray, rotaion, out uv);
            // DestroyImmediate removes both temporary components within this call, before the
            // colliders are re-enabled.
            GameObject.DestroyImmediate(meshCollider);
            GameObject.DestroyImmediate(clickTexture);
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
            return result;
        }

        /// <summary>
        /// 点击VR_360的UV
        /// </summary>
        public static bool GetVR360MouseClickUVWithRay(GameObject clickGo, Ray ray, out Vector2 uv)
        {
            // Same steps as GetVR360MouseClickUVWithMousePos, except that the caller supplies the
            // ray instead of it being cast from Camera.main through a screen point.
            uv = Vector2.zero;
            if (clickGo.name != "VR_360") return false;
            Collider[] colliders = clickGo.transform.parent.GetComponentsInChildren<Collider>();
            foreach (Collider collider in colliders)
            {
                collider.enabled = false;
            }
            MeshCollider meshCollider = clickGo.AddComponent<MeshCollider>();
            VR360ClickTextureCoord clickTexture = clickGo.AddComponent<VR360ClickTextureCoord>();
            float rotaion = clickGo.GetComponent<Renderer>().material.GetFloat("_Rotation");
            bool result = clickTexture.GetTextureCoord(ray, rotaion, out uv);
            GameObject.DestroyImmediate(meshCollider);
            GameObject.DestroyImmediate(clickTexture);
            foreach (Collider collider in colliders)
            {
                collider.enabled = true;
            }
            return result;
        }
    }
}
