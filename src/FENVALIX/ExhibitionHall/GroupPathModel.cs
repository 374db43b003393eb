/*
 * Models a group route, which bundles child route records in childList instead of its own point
 * ids and has a pause time. It tags itself "Group".
 */
using FENVALIX.CameraController;
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class GroupPathModel : ABasePathModel
    {
        public List<GroupPathChildBackVO> childList;
        public int pauseTime;
        public int isNoStop;

        public override string PathType
        {
            get
            {
                return "Group";
            }
        }

        public GroupPathModel()
        {

        }

        /// <summary>
        /// Builds a new group with defaults. For sort 2, the name is the configured group route
        /// name followed by 2 and the code is "zhlj2". pauseTime starts at 2, isNoStop at 1, and
        /// the child list is empty.
        /// </summary>
        public GroupPathModel(int sort)
        {
            this.sort = sort;
            this.name = ExhibitionHallConst.USER_DEFAULT_DATA.groupRouteName + sort;
            this.code = "zhlj" + sort;
            this.pauseTime = 2;
            this.isNoStop = 1;
            this.childList = new List<GroupPathChildBackVO>();
        }

        /// <summary>
        /// Creates childList on first use, because the parameterless constructor leaves it null.
        /// </summary>
        public void AddPath(GroupPathChildBackVO childBackVo)
        {
            if (childList == null)
            {
                childList = new List<GroupPathChildBackVO>();
            }
            childList.Add(childBackVo);
        }

        public void DelPath(GroupPathChildBackVO childBackVo)
        {
            childList.Remove(childBackVo);
        }

        public override void Init()
        {
            
        }

        public override void AddPoint(ABasePointModel pointModel)
        {
            
        }

        public override void DelPoint(ABasePointModel pointModel)
        {
            
        }

        public override void UpdatePoint(ABasePointController pointCtrl)
        {
         
        }
    }
}
