/*
 * Model for an XW point with a display flag, effect height, camera height in millimetres, radius,
 * camera route and colour. The long constructor rebuilds a point from given values with status 1
 * and clears the upload flag. The short one builds a new point from user defaults and derives
 * cameraHeight from pos.y. GetCameraPosition turns the stored millimetres back into a world y, and
 * each setter passes whether its value changed.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 相位点模型
    /// </summary>
    public class XWPointModel : ABasePointModel
    {
        /// <summary>
        /// 是否显示 1显示 其他不显示
        /// </summary>
        public int isDisplay;
        /// <summary>
        /// 影响高度 单位米
        /// </summary>
        public float effectHeight;
        /// <summary>
        /// 相机高度 单位毫米
        /// </summary>
        public float cameraHeight;
        /// <summary>
        /// 影响半径  单位米   暂时不用
        /// </summary>
        public float radius;
        /// <summary>
        /// 相机路径id
        /// </summary>
        public long cameraRouteId;
        /// <summary>
        /// 颜色
        /// </summary>
        public string color;
        /// <summary>
        /// 该点是否正在使用中
        /// </summary>
        public bool used;
        public override string PointType
        {
            get
            {
                return "XW";
            }
        }
        public XWPointModel()
        {
        }

        public XWPointModel(
            string name, string code, int sort, long cameraRouteId, int isDisplay, float effectHeight,
            string color, float cameraHeight, float radius, float delay, int audioStopMove,
            Vector3 pos, Vector3 rot, bool displayView, string lng
        )
        {
            this.name = name;
            this.code = code;

            // The note is derived from sort, e.g. sort 2 gives 相位点备注2, rather than taken as a
            // parameter.
            note = string.Format("相位点备注{0}", sort);
            this.sort = sort;
            this.cameraRouteId = cameraRouteId;
            this.isDisplay = isDisplay;
            this.effectHeight = effectHeight;
            this.color = color;
            this.cameraHeight = cameraHeight;
            this.radius = radius;
            this.delay = delay;
            // The audioStopMove argument is stored in isNoStop.
            this.isNoStop = audioStopMove;
            position = pos;
            rotation = rot;
            this.displayView = displayView;
            this.lng = lng;
            status = 1;
            this.jumpToNext = true;
            // The field writes bypass the setters, so this call alone sets the flag, to false.
            SetNeedUpLoad(false);
        }

        /// <summary>
        /// 新建相位点构造函数
        /// </summary>
        /// <param name="sort">顺序</param>
        /// <param name="effectHeight">影响高度</param>
        /// <param name="pos">点位置</param>
        /// <param name="rot">点旋转，人物朝向</param>
        public XWPointModel(int sort, float effectHeight, Vector3 pos, Vector3 rot, bool isShowView)
        {
            // The name appends sort to cameraNodeName, and the code is "xwd" plus sort, e.g. sort
            // 5 gives xwd5.
            name = ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeName + sort;
            code = string.Format("xwd{0}", sort);
            this.sort = sort;
            cameraRouteId = 0;
            isDisplay = 1;
            this.effectHeight = effectHeight;
            color = ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeColor;
            // 端口会是米 后续等返回会变成毫米
            this.cameraHeight = pos.y / 0.001f;
            radius = ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeRadius;
            delay = ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeStopTime;
            isNoStop = 1;
            position = pos;
            rotation = rot;
            this.displayView = isShowView;
            this.jumpToNext = true;
        }

        public override void Init() { }

        public Vector3 GetCameraPosition()
        {
            // Converts millimetres to metres: the short constructor turns pos.y 1.6 into
            // cameraHeight 1600, and 1600 here gives y 1.6, with x and z taken from position.
            return position.SetY(cameraHeight * 0.001f);
        }
        /// <summary>
        /// Changes used without touching the upload flag.
        /// </summary>
        public void SetUsed(bool value)
        {
            used = value;
        }

        public void SetIsShow(int value)
        {
            // Each setter compares against the current value before overwriting it, e.g.
            // SetRadius(2) on radius 2 passes false.
            SetNeedUpLoad(isDisplay != value);
            isDisplay = value;
        }
        public void SetEffectHeight(float value)
        {
            SetNeedUpLoad(effectHeight != value);
            effectHeight = value;
        }

        public void SetCameraHeight(float value)
        {
            SetNeedUpLoad(cameraHeight != value);
            cameraHeight = value;
        }

        public void SetRadius(float value)
        {
            SetNeedUpLoad(radius != value);
            radius = value;
        }

        public void SetCameraRoutedId(long value)
        {
            SetNeedUpLoad(cameraRouteId != value);
            cameraRouteId = value;
        }

        public void SetColor(string value)
        {
            // String != compares contents, so an equal colour string passes false.
            SetNeedUpLoad(color != value);
            color = value;
        }
    }
}
