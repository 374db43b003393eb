/*
 * Holds a user's default values for new spaces, viewpoints, images, hotspots and several kinds of
 * tour, parsed from a dictionary payload.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class SiteInitParamBackVO
    {
        public long id; // 默认场地ID
        public long userId; // 用户ID
        public string lng; // 默认地点
        public string color; // 默认看点颜色
        public string spaceName; // 默认空间名称
        public string panelName; // 默认看点名称
        public int panelSort; // 默认看点排序
        public string imageName; // 默认图片名称
        public string triggerName; // 默认热点名称
        public string routeName; // 默认巡游名称
        /// <summary>
        /// routeSpeed is a float but rotateRouteSpeed is a double, so the two speeds are stored at
        /// different precision.
        /// </summary>
        public float routeSpeed; // 默认巡游速度
        public int routeCameraHeight; // 默认相机高度
        public int routeRotateTime; // 每个点默认旋转时间
        public string routeNodeName; // 默认巡游节点名称
        public string rotateRouteName; // 旋转节点名称
        public double rotateRouteSpeed; // 旋转速度
        public string cameraRouteName; // 默认动态效果路线名称
        public string cameraNodeName; // 默认动态效果节点名称
        public int cameraNodeStopTime; // 默认动态效果停留时间
        public int cameraNodeRadius; // 默认动态效果半径
        public string cameraNodeColor; // 默认动态效果节点颜色
        public int cameraNodeHeight; // 默认动态效果节点相机高度
        public string groupRouteName; // 默认组合巡游名称
        public string viewImageName; // 默认图片看图名称
        /// <summary>
        /// An int flag rather than a bool, so the payload supplies a number here.
        /// </summary>
        public int triggerIsIconDisplay; // 是否显示热点ICON
        public string triggerIconColor; // 热点连接线颜色
        /// <summary>
        /// 解析数据
        /// </summary>
        public static SiteInitParamBackVO Deserialize(Dictionary<string, object> data)
        {
            // The dictionary is serialized to JSON first, so any nested values in it become nested
            // JSON before binding.
            return JsonConvert.DeserializeObject<SiteInitParamBackVO>(JsonConvert.SerializeObject(data));
        }
    }
}
