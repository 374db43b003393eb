/*
 * Models a rotate route that circles the camera rig around a center point, starting from a start
 * point; both points are referenced by netId. Radius, sweep angle, direction and face-center have
 * setters that mark the model for upload. The pose saved on pause is kept for resuming.
 */
using UnityEngine;
using System.Collections.Generic;
using FENVALIX.CameraController;
using System;

namespace FENVALIX.ExhibitionHall
{
    public class RotatePathModel : ABasePathModel
    {

        public long startPointNetId;
        public long centerPointNetId;
        public float radius;
        /// <summary>
        /// Sweep in degrees after which the view stops or restarts. RotatePathView caps values of
        /// 360 or more at 359, and skips the check entirely for a looping 360.
        /// </summary>
        public float angle;
        /// <summary>
        /// RotatePathView uses this as the sign of each frame's turn: true is positive degrees,
        /// false negative.
        /// </summary>
        public bool direction;
        public bool faceCenter;
        public Vector3 pausePos;
        public Vector3 pauseRot;

        public override string PathType
        {
            get
            {
                return "Rotate";
            }
        }

        public RotatePathModel() 
        {

        }

        /// <summary>
        /// Assigns every field directly rather than through the setters, then marks the model for
        /// upload once.
        /// </summary>
        public RotatePathModel(string name, string note, string code, int sort, long startPointNetId, long centerPointNetId, float radius, float speed, bool isRepeat, int experienceMode, bool faceCenter, bool direction, float angle, CameraRig cameraRig, bool displayView, string lng)
        {
            this.name = name;
            this.note = note;
            this.code = code;
            this.sort = sort;
            this.startPointNetId = startPointNetId;
            this.centerPointNetId = centerPointNetId;
            this.radius = radius;
            this.speed = speed;
            this.isRepeat = isRepeat;
            this.experienceMode = experienceMode;
            this.faceCenter = faceCenter;
            this.direction = direction;
            this.angle = angle;
            this.cameraRig = cameraRig;
            this.displayView = displayView;
            this.lng = lng;
            SetNeedUpLoad(true);
        }

        public override void Init()
        {

        }
       

        /// <summary>
        /// Also keeps a pointList by netId, separate from the start and center ids.
        /// </summary>
        public override void AddPoint( ABasePointModel pointModel)
        {
            this.pointList.Add(pointModel.netId);
            SetNeedUpLoad(true);
        }

        public override void DelPoint( ABasePointModel pointModel)
        {
            if (this.pointList.Contains(pointModel.netId))
            {
                this.pointList.Remove(pointModel.netId);
                SetNeedUpLoad(true);
            }
        }

        /// <summary>
        /// Ignores its argument and only marks the model for upload.
        /// </summary>
        public override void UpdatePoint( ABasePointController pointCtrl)
        {
            SetNeedUpLoad(true);
        }

        public void SetRadius(float value) 
        {
            radius = value;
            SetNeedUpLoad(true);
        }
        public void SetMoveAngle(float value) 
        {
            angle = value;
            SetNeedUpLoad(true);
        }
        public void SetDirection(bool value) 
        {
            direction = value;
            SetNeedUpLoad(true);
        }
        public void SetFaceCenter(bool value) 
        {
            faceCenter = value;
            SetNeedUpLoad(true);
        }
    }
}
