/*
 * Model for a rotation-start point, PointType "RotateStart", with a float height. Its full
 * constructor writes fields directly and then clears the upload flag.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RotateStartPointModel : ABasePointModel
    {
        /// <summary>
        /// 高度
        /// </summary>
        public float height;

        public override string PointType
        {
            get
            {
                return "RotateStart";
            }
        }
        public RotateStartPointModel()
        {

        }
        public RotateStartPointModel(long netId,Vector3 pos, Vector3 rot, float height, bool displayView,int sort)
        {
            this.displayView = displayView;
            this.sort = sort;
            position = pos;
            rotation = rot;
            this.height = height;
            SetNetId(netId);
            SetNeedUpLoad(false);
        }
        public override void Init() { }
        public void SetHeight(float value)
        {
            // Passes whether the height changes, computed before assignment, e.g. SetHeight(1.5)
            // on height 1.5 passes false.
            SetNeedUpLoad(height != value);
            height = value;
        }
    }
}
