/*
 * Model for a roaming-route point, PointType "Roaming", adding camera height, speed and motion
 * mode to the base fields.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPointModel : ABasePointModel
    {
        /// <summary>
        /// 高度
        /// </summary>
        public int cameraHeight;

        /// <summary>
        /// 速度
        /// </summary>
        public float speed;

        /// <summary>
        /// 运动方式 0匀速（默认）1加速度
        /// </summary>
        public int motionMode;

        public override string PointType
        {
            get
            {
                return "Roaming";
            }
        }

        public RoamingPointModel()
        {
        }

        public RoamingPointModel(long parentNetId, int sort, string lng,
            Vector3 position, Vector3 rotation,
            int cameraHeight, bool displayView)
        {
            SetParentNetId(parentNetId);
            SetLanguage(lng);
            SetDisplayView(displayView);
            SetHeight(cameraHeight);

            // The setters after this line call SetNeedUpLoad(true), so the last call the
            // constructor makes passes true. The name is routeNodeName plus sort and the code is
            // "ljd" plus sort, e.g. sort 3 gives ljd3.
            SetNeedUpLoad(false);
            SetPosition(position);
            SetRotation(rotation);
            SetSort(sort);
            var name = string.Format("{0}{1}", ExhibitionHallConst.USER_DEFAULT_DATA.routeNodeName, sort);
            SetName(name);
            SetNote(name + "备注");
            SetCode(string.Format("ljd{0}", sort));
            SetDelay(ExhibitionHallConst.ROAMING_POINT_DELAY);
            SetIsNoStop(1);
            SetStatus(1);
            SetJumpToNext(false);
        }

        public override void Init() { }

        public void SetData(RoamingPointBackVO data)
        {
        }

        public void SetHeight(int value)
        {
            // Compares before assigning, so the flag shows whether the height actually changed.
            SetNeedUpLoad(cameraHeight != value);
            cameraHeight = value;
        }
    }
}
