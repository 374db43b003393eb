/*
 * Maps each QJColorEnum value to a Unity Color by parsing a fixed HTML hex string, then caches the
 * result in a static dictionary. Each value is parsed only on its first request. All callers share
 * the cache, and nothing here ever clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Library.Com.QJ.Manager.UI.Components
{
    public static class QJColorConfig
    {

        /// <summary>
        /// Shared by every call and filled lazily by GetColor, one entry per enum value that has
        /// been requested.
        /// </summary>
        private static Dictionary<QJColorEnum, Color> m_cachedColors = new Dictionary<QJColorEnum, Color>();


        public static Color GetColor(QJColorEnum colorEnum)
        {

            // A cache hit returns at once, so the switch and the parse below run only on the first
            // request for a value.
            if (m_cachedColors.ContainsKey(colorEnum))
            {
                return m_cachedColors[colorEnum];
            }

            Color color;
            // Any enum value without a case below keeps this default, which parses to opaque
            // white.
            string unityColorStr = "#FFFFFF";

            // Each string is #RRGGBBAA, and its last hex pair is alpha out of 255; for example,
            // WHITE_1_40 uses 66 hex = 102, and 102/255 = 0.4.
            switch (colorEnum)
            {
                case QJColorEnum.CLEAR:
                    unityColorStr = "#FFFFFF00";
                    break;
                case QJColorEnum.WHITE_1_100:
                    unityColorStr = "#FFFFFFFF";
                    break;
                case QJColorEnum.WHITE_1_70:
                    unityColorStr = "#FFFFFFB3";
                    break;
                case QJColorEnum.WHITE_1_40:
                    unityColorStr = "#FFFFFF66";
                    break;
                case QJColorEnum.WHITE_1_10:
                    unityColorStr = "#FFFFFF19";
                    break;
                case QJColorEnum.BLACK_1_100:
                    unityColorStr = "#000000FF";
                    break;
                case QJColorEnum.BLACK_1_50:
                    unityColorStr = "#00000080";
                    break;
                case QJColorEnum.BLACK_1_24:
                    unityColorStr = "#0000003D";
                    break;
                case QJColorEnum.GREY_1_100:
                    unityColorStr = "#F3F3F3FF";
                    break;
                case QJColorEnum.GREY_2_100:
                    unityColorStr = "#E0E0E0FF";
                    break;
                case QJColorEnum.GREY_3_100:
                    unityColorStr = "#CECECEFF";
                    break;
                case QJColorEnum.GREY_4_100:
                    unityColorStr = "#999999FF";
                    break;
                case QJColorEnum.GREY_5_100:
                    unityColorStr = "#4D4D4DFF";
                    break;
                case QJColorEnum.GREY_6_100:
                    unityColorStr = "#333333FF";
                    break;
                case QJColorEnum.ORANGE_1_100:
                    unityColorStr = "#FFAC58FF";
                    break;
                case QJColorEnum.ORANGE_2_100:
                    unityColorStr = "#FD8C15FF";
                    break;
                case QJColorEnum.ORANGE_2_75:
                    unityColorStr = "#FD8C15C0";
                    break;
                case QJColorEnum.ORANGE_3_100:
                    unityColorStr = "#F77D12FF";
                    break;
                case QJColorEnum.ORANGE_4_100:
                    unityColorStr = "#F4A24CFF";
                    break;
                case QJColorEnum.ORANGE_5_100:
                    unityColorStr = "#EB8B26FF";
                    break;
                case QJColorEnum.GREENDARK_1_100:
                    unityColorStr = "#008083FF";
                    break;
                case QJColorEnum.GREENLIGHT_1_100:
                    unityColorStr = "#7ECFD2FF";
                    break;
                case QJColorEnum.GREENLIGHT_2_100:
                    unityColorStr = "#49CBBBFF";
                    break;
                case QJColorEnum.GREENLIGHT_3_100:
                    unityColorStr = "#2EB6A5FF";
                    break;
                case QJColorEnum.PURPLE_1_100:
                    unityColorStr = "#BB94FAFF";
                    break;
                case QJColorEnum.PURPLE_2_100:
                    unityColorStr = "#9E6BEFFF";
                    break;
                case QJColorEnum.BLUE_1_100:
                    unityColorStr = "#0D9FF6FF";
                    break;
                case QJColorEnum.BLUE_2_100:
                    unityColorStr = "#0889D6FF";
                    break;
            }

            // TryParseHtmlString fills color and returns true for a valid string, and only then is
            // the result stored under this key.
            if (ColorUtility.TryParseHtmlString(unityColorStr, out color))
            {
                m_cachedColors[colorEnum] = color;
            }

            // The result is read back from the cache entry that the step above has just written
            // for this key.
            return m_cachedColors[colorEnum];
        }
    }
}
