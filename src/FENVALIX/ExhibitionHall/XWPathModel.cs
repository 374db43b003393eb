/*
 * Models the "XW" route kind, a route over a list of point ids. Its constructor assigns name,
 * note, camera height, speed, turn time, looping and experience mode directly, then marks the
 * model for upload once.
 */
using UnityEngine;
using System.Collections.Generic;
using FENVALIX.CameraController;
using System;

namespace FENVALIX.ExhibitionHall
{
    public class XWPathModel : ABasePathModel
    {
        public override string PathType
        {
            get
            {
                return "XW";
            }
        }

        public XWPathModel() 
        {
        }

        public XWPathModel(string name, string note, int sort, int height, float speed, float rotateTime, int loop, int experienceMode, CameraRig cameraRig, bool displayView, string lng)
        {
            this.name = name;
            this.note = note;
            this.sort = sort;
            this.cameraHeight = height;
            this.speed = speed;
            this.rotateTime = rotateTime;
            // loop is an int flag: only 1 turns looping on, and 0 or any other value leaves it
            // off.
            this.isRepeat = loop == 1;
            this.cameraRig = cameraRig;
            this.displayView = displayView;
            this.lng = lng;
            this.experienceMode = experienceMode;
            SetNeedUpLoad(true);

            pointList = new List<long>();
        }

        /// <summary>
        /// Appends the netId even if it is already present, so points may repeat.
        /// </summary>
        public override void AddPoint( ABasePointModel pointModel)
        {
            this.pointList.Add(pointModel.netId);
            SetNeedUpLoad(true);
        }

        /// <summary>
        /// Removes only the first matching id, and marks the model for upload only when something
        /// was removed.
        /// </summary>
        public override void DelPoint( ABasePointModel pointModel)
        {
            if (this.pointList.Contains(pointModel.netId))
            {
                this.pointList.Remove(pointModel.netId);
                SetNeedUpLoad(true);
            }
        }

        /// <summary>
        /// Ignores the controller and only marks the model for upload.
        /// </summary>
        public override void UpdatePoint( ABasePointController pointCtrl)
        {
            SetNeedUpLoad(true);
        }

        public override void Init()
        {
            
        }
    }
}
