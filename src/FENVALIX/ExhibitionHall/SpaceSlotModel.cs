/*
 * Model for one space in the site. It keeps the space's scene bounds, display, panorama and audio
 * settings, and a set of related space ids.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class SpaceSlotModel : ASlotModelBase
    {
        public override string SlotType { get { return "Space"; } }

        public SiteModelBackVO siteModelBackVO;
        public Bounds bounds;
        public string code;
        public string name;
        public int MPanelCount;
        public int floorHeight;
        public bool isZeroSpace;
        public long spaceType;
        public string authorizedCode;
        public int displayMode;
        public string panoImgUrl;
        public PanoramaBackVO panoBackVO;
        public long audioId;
        public string audioType;
        public int isAudioRepeat;
        public int isDefult;
        public long space360WaypointId;
        public string cameraAngle;
        public int isAllowMouseWheel = 0;//是否允许使用鼠标滚轮缩放

        public Vector3 viewModelLocalPos;

        /// <summary>
        /// Used as a set: only keys matter, and each is stored with value 1. Adding an id already
        /// present throws an ArgumentException, while removing an absent id does nothing.
        /// </summary>
        public Dictionary<long, int> syncLoadSpaceIds = new Dictionary<long, int>();

        public SpaceSlotModel()
        {

        }

        /// <summary>
        /// Calls no base constructor that derives a layer or runs Init, so layer stays 0.
        /// </summary>
        public SpaceSlotModel(long id, SiteModelBackVO modelBackVo, int sort, Vector3 pos, Bounds spaceBounds,Vector3 localPos)
        {
            this.id = id;
            this.siteModelBackVO = modelBackVo;
            this.position = pos;
            this.sort = sort;
            // The default name is the configured space name followed by the sort number, so sort 3
            // appends "3".
            this.name = ExhibitionHallConst.USER_DEFAULT_DATA.spaceName + sort;
            // The bounds are recentered on pos and keep only the size of spaceBounds, discarding
            // its original center.
            this.bounds = new Bounds(pos, spaceBounds.size);
            this.viewModelLocalPos = localPos;
            this.isAllowMouseWheel = 0;
        }

        public override void Init()
        {
            
        }

        public void AddSyncLoadSpace(long spaceId)
        {
            syncLoadSpaceIds.Add(spaceId, 1);
        }

        public void RemoveSyncLoadSpace(long spaceId)
        {
            syncLoadSpaceIds.Remove(spaceId);
        }
    }
}
