/*
 * Slot model bound to an object that already exists in the scene. It stores the object's hierarchy
 * path, which survives serialization, and resolves the GameObject from that path when asked.
 * UpdateInfoWithBackVO copies server fields into the model.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class MPanelModel : ASlotModelBase
    {
        public string code { get; set; }
        public string htmlColor { get; set; }
        public string goPathInScene { get; set; }

        [JsonIgnore]
        public GameObject gameObject
        {
            get
            {
                // After deserialization the cache is empty, so the first access searches the
                // scene. A destroyed object compares equal to null and is looked up again.
                if (_gameObject == null)
                {
                    _gameObject = GameObject.Find(hierarchicalPath);
                }

                return _gameObject;
            }
            set { _gameObject = value; }
        }

        [JsonIgnore]
        private GameObject _gameObject;

        public string hierarchicalPath;

        public override string SlotType { get { return "MPanel"; } }

        public string name;

        public long elementId;
        public string lngName;
        //关联的场景单品图片id 
        public long sceneImageId;
        public string imageName;
        public int isAutoAdd;//标识是否是预设MPanel
        public string boardModelId;
        public long dataId;
        public int dataType;

        public override Vector3 localScale => base.localScale;

        public MPanelModel() { }

        /// <summary>
        /// Calls no base constructor that derives a layer or runs Init, so layer stays 0 here.
        /// </summary>
        public MPanelModel(long spaceNetId, long netId,int sortId,string code, string name, string htmlColor, long sceneSiteId, string language,Transform objTrans)
        {
            spaceId = spaceNetId;
            id = netId;
            sort = sortId;
            this.code = code;
            this.name = name;
            this.htmlColor = htmlColor;
            // Both the path and the object are stored, so the path can restore the link after a
            // reload.
            this.hierarchicalPath = ExhibitionHallTool.GetGameObjectPath(objTrans);
            this.sceneImageId = sceneSiteId;
            this.gameObject = objTrans.gameObject;
            this.imageName = "";
        }

        public void SetHtmlColor(string strHtmlColor)
        {
            htmlColor = strHtmlColor;
        }

        public void UpdateInfoWithBackVO(MPanelInfoBackVO vo)
        {
            elementId = vo.elementId;
            htmlColor = vo.color;
            lngName = vo.lngName;
            code = vo.code;
            name = vo.name;
            sceneImageId = vo.sceneImageId;
        }

        public override void Init()
        {
        }
    }
}
