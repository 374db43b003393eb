/*
 * Model for a rotation-centre point, PointType "RotateCenter", adding a float height to the base
 * fields.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RotateCenterPointModel : ABasePointModel
    {
        /// <summary>
        /// 高度
        /// </summary>
        public float height;

        public override string PointType
        {
            get
            {
                return "RotateCenter";
            }
        }
        public RotateCenterPointModel() { }
        public RotateCenterPointModel(long netId, Vector3 pos, Vector3 rot, float height, bool displayView, int sort)
        {
            SetNetId(netId);
            SetDisplayView(displayView);
            SetSort(sort);
            SetPosition(pos);
            SetRotation(rot);
            SetHeight(height);
            // This is called last because SetDisplayView and SetSort pass true, so a freshly built
            // model ends with the flag false.
            SetNeedUpLoad(false);
        }
        public override void Init() { }

        public void SetHeight(float value)
        {
            // The flag is computed from the old height before it is overwritten.
            SetNeedUpLoad(height != value);
            height = value;
        }
    }
}
