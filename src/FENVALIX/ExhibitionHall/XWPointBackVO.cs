using Newtonsoft.Json;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 服务管理/顺序巡游节点列表
    /// </summary>
    public class XWPointBackVO
    {
        public long id;// 节点ID
        public long sceneSiteId;// 场地ID
        public string name;// 节点名称
        public string code;// 编码
        public int sort;// 顺序
        public long audioId;// 音频编号
        public string audioType;// 音频类型
        public long cameraRouteId;// 圆孔1图片3视频5脚本
        public string symbolImageUrl;// 标识图片URL
        public string note;// 备注
        public int status;// 状态
        public int isDisplay;// 是否显示.（在全景图列表加载）0不显示1显示
        public int groundHeight;// 相对地面高度
        public string color;// 颜色
        public int cameraHeight;// 相机高度
        public int radius;// 半径
        public string position;// 坐标
        public string rotation;// 角度坐标
        /// <summary>
        /// Milliseconds: 1500 means a one and a half second pause.
        /// </summary>
        public int stopTime;// 暂停时间（单位毫秒）
        public long sceneSpaceId;// 空间
        public int isNoStop;// 是否横跨场地。1继续播放2暂停播放，...
        public string lng;// 经纬

        /// <summary>
        /// Round-trips the map through JSON text; position and rotation stay as comma-separated
        /// strings.
        /// </summary>
        public static XWPointBackVO Deserialize(Dictionary<string, object> data)
        {
            return JsonConvert.DeserializeObject<XWPointBackVO>(JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// 获取点的位置
        /// </summary>
        public Vector3 GetPosition()
        {
            // Expects at least three comma-separated numbers, such as "1.5,0,-2" giving (1.5, 0,
            // -2); fewer parts throw IndexOutOfRangeException and null position throws.
            string[] pos = position.Split(',');
            // float.Parse uses the invariant culture, so the values read the same under any
            // locale.
            return new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
        }


        /// <summary>
        /// 获取点的角度
        /// </summary>
        public Vector3 GetRotation()
        {
            // Same format as GetPosition: three comma-separated numbers such as "0,90,0"; extra
            // parts are ignored.
            string[] pos = rotation.Split(',');
            return new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), float.Parse(pos[2], CultureInfo.InvariantCulture));
        }
    }
}
