/*
 * Point model whose PointType "DW" makes PointManager.CreatePoint look for DWPointController. The
 * full constructor writes fields directly and ends with SetNeedUpLoad(false), because plain field
 * writes skip the setters that pass true.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class DWPointModel : ABasePointModel
    {
        public override string PointType
        {
            get
            {
                return "DW";
            }
        }
        public DWPointModel()
        {

        }
        public DWPointModel(string name, string code, int sort, Vector3 pos, Vector3 rot)
        {
            this.name = name;
            this.code = code;
            this.sort = sort;
            position = pos;
            rotation = rot;
            SetNeedUpLoad(false);
        }
        public override void Init() { }
    }
}
