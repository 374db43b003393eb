/*
 * Stateless helpers for aspect-preserving size fitting, formatting a second count as HH:MM:SS,
 * turning angles above 180 into negative ones, flipping a Dropdown's list above or below its
 * control, encoding a texture by file extension, and producing a Unix millisecond timestamp.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace FENVALIX.ExhibitionHall
{
    public class Utils
    {
        /// <summary>
        /// 根据UI的大小等比设置图片的大小，使图片被完整显示
        /// </summary>
        public static Vector2 GetAdaptSize(float originW, float originH, float targetW, float targetH)
        {
            // Scales the target size by the smaller of the two origin/target ratios, so it fits
            // inside the origin box while keeping the target's aspect. Example: origin 100x50 and
            // target 200x200 give ratios 0.5 and 0.25, so the result is 50x50.
            Vector2 newSize = new Vector2(targetW, targetH);
            float scaleW = originW / targetW;
            float scaleH = originH / targetH;
            if (scaleW < scaleH)
            {
                newSize *= scaleW;
            }
            else
            {
                newSize *= scaleH;
            }
            return newSize;
        }

        /// <summary>
        /// 根据UI的大小等比设置图片的大小，使图片被完整显示，以宽进行缩放
        /// </summary>
        public static Vector2 GetAdaptSizeByWidth(float originW, float targetW, float targetH)
        {
            Vector2 newSize = new Vector2(targetW, targetH);
            // The resulting width always equals originW; the height follows the target's aspect.
            float scaleW = originW / targetW;
            newSize *= scaleW;
            return newSize;
        }

        /// <summary>
        /// 根据UI的大小等比设置图片的大小，使图片被完整显示，以高进行缩放
        /// </summary>
        public static Vector2 GetAdaptSizeByHeight(float originH, float targetW, float targetH)
        {
            Vector2 newSize = new Vector2(targetW, targetH);
            // The resulting height always equals originH; the width follows the target's aspect.
            float scaleH = originH / targetH;
            newSize *= scaleH;
            return newSize;
        }

        /// <summary>
        /// 秒数转换成时分秒
        /// </summary>
        public static string Second_2_HMS(long duration)
        {
            // Convert.ToInt32 throws OverflowException for durations outside the int range.
            // Examples: 3725 gives 01:02:05, and 125 gives 00:02:05.
            TimeSpan t = new TimeSpan(0, 0, Convert.ToInt32(duration));    //创建一个表示几小时几分钟几秒的时间对象 
            string dateDiff = "";
            if (t.Hours > 0) //时 
            {
                dateDiff = string.Format("{0:00}", t.Hours) + ":" + string.Format("{0:00}", t.Minutes) + ":" + string.Format("{0:00}", t.Seconds);
            }
            if (t.Hours == 0 && t.Minutes > 0) //分 
            {
                dateDiff = "00:" + string.Format("{0:00}", t.Minutes) + ":" + string.Format("{0:00}", t.Seconds);
            }
            if (t.Hours == 0 && t.Minutes == 0) //秒 
            {
                dateDiff = "00:00:" + string.Format("{0:00}", t.Seconds);
            }
            return dateDiff;
        }

        public static float CheckAngle(float value)
        {
            // Subtracts 360 once, so 350 becomes -10; values at or below 180 pass through
            // unchanged.
            if (value > 180)
            {
                value -= 360;
            }
            return value;
        }

        public static void SetDropUp(Dropdown dropDown)
        {
            // A bottom pivot with anchors on the top edge of the template's parent puts the list
            // directly above it, so the list opens upwards.
            dropDown.template.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);
            dropDown.template.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 1f);
            dropDown.template.GetComponent<RectTransform>().anchorMax = Vector2.one;
            dropDown.template.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }

        public static void SetDropDown(Dropdown dropDown)
        {
            // The mirror of SetDropUp: a top pivot with bottom-edge anchors puts the list below.
            dropDown.template.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
            dropDown.template.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            dropDown.template.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 0f);
            dropDown.template.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }

        public static byte[] GetBytesOfTexture(Texture2D texture, string path)
        {
            // The file extension of the path is matched without regard to case. An unmatched
            // path returns null.
            string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".png")
            {
                return texture.EncodeToPNG();
            }
            else if (ext == ".jpg")
            {
                return texture.EncodeToJPG();
            }
            else if (ext == ".tga")
            {
                return texture.EncodeToTGA();
            }
            else if (ext == ".exr")
            {
                return texture.EncodeToEXR();
            }
            return null;
        }

        public static string GetTimeStamp()
        {
            // Milliseconds since the Unix epoch in UTC, rounded by Convert.ToInt64 and returned as
            // a decimal string.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, Convert.ToInt32(0), Convert.ToInt32(0), DateTimeKind.Utc)).TotalMilliseconds).ToString();
        }
    }
}
