/*
 * Models a roaming route that visits its points in pointList order. It also stores the camera pose
 * saved when playback pauses. The full constructor fills defaults through the setters, so each
 * step marks the model for upload. The name prefix, height, speed and turn time come from
 * ExhibitionHallConst.USER_DEFAULT_DATA.
 */
using UnityEngine;
using System.Collections.Generic;
using FENVALIX.CameraController;
using System;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPathModel : ABasePathModel
    {
        public Vector3 pausePos;
        public Vector3 pauseRot;

        public override string PathType
        {
            get
            {
                return "Roaming";
            }
        }

        public RoamingPathModel() 
        {

        }

        /// <summary>
        /// For sort 4, the note becomes "漫游备注4" and the name becomes the configured route name
        /// followed by 4. Experience mode starts at 1 and looping starts off.
        /// </summary>
        public RoamingPathModel(int sort, CameraRig cameraRig, bool displayView, string lng)
        {
            SetSort(sort);
            SetDisplayView(displayView);
            SetNote("漫游备注" + sort);
            SetCameraRig(cameraRig);
            SetLanguage(lng);
            SetNeedUpLoad(true);

            SetName(ExhibitionHallConst.USER_DEFAULT_DATA.routeName + sort);
            SetHeight(ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight);
            SetSpeed(ExhibitionHallConst.USER_DEFAULT_DATA.routeSpeed);
            SetRoateTime(ExhibitionHallConst.USER_DEFAULT_DATA.routeRotateTime);
            SetRepeat(false);
            SetExperienceMode(1);
            // Replaces pointList with an empty list, so a new route begins with no points.
            this.pointList = new List<long>();
        }

        /// <summary>
        /// Appends the point's netId even if it is already in the list, so a point can appear more
        /// than once.
        /// </summary>
        public override void AddPoint(ABasePointModel pointModel)
        {
            this.pointList.Add(pointModel.netId);
            SetNeedUpLoad(true);
        }

        /// <summary>
        /// List.Remove drops only the first matching id, so one copy of a repeated point stays
        /// after each call.
        /// </summary>
        public override void DelPoint(ABasePointModel pointModel)
        {
            if (this.pointList.Contains(pointModel.netId))
            {
                this.pointList.Remove(pointModel.netId);
                SetNeedUpLoad(true);
            }
        }

        public override void UpdatePoint(ABasePointController pointCtrl)
        {
            
        }

        public override void Init()
        {
            
        }
    }
}
