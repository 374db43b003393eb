/*
 * Drives playback of a rotate path. Init resolves the path's controller, start point and center
 * point from the model and PointManager. Play places the camera rig at the start point and
 * optionally starts the path's audio, and the other controls move the controller's pathStatus
 * between Play, Pause and Stop. Status lives on the controller, so the controller and PathManager
 * see the animator's state. Stop and Complete both reset the angles and stop path audio.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 环绕动画 
    /// </summary>
    public class RotateAnimator : BasePathAnimator
    {
        private RotatePathModel rotatePathModel;
        private RotatePathController rotatePathCtrl;
        private RotateStartPointModel startPointModel;
        private RotateCenterPointModel centerPointModel;
        private float timerDelatTime;
        private bool audioPlaying;
        private float angleA;
        private float angleB;
        private float curAngle;

        public bool isPlaying()
        {
            // Paused counts as not playing here.
            return pathCtrl.pathStatus == PathStatus.Play;
        }

        public override void Init(ABasePathModel pathModel)
        {
            this.pathModel = pathModel;
            pathCtrl = this.pathModel.controller;
            rotatePathCtrl = this.pathCtrl as RotatePathController;
            rotatePathModel = this.pathModel as RotatePathModel;
            // Init must run before Play, which reads startPointModel and the model's camera rig.
            startPointModel = Singleton<PointManager>.Instance.GetPointModel<RotateStartPointModel>(rotatePathModel.startPointNetId);
            centerPointModel = Singleton<PointManager>.Instance.GetPointModel<RotateCenterPointModel>(rotatePathModel.centerPointNetId);
        }

        #region 播放控制
        public override void Play()
        {
            OnPlay();
            // Angles restart from zero on every Play, repeating RePlay's own reset.
            angleA = 0f;
            angleB = 0f;
            pathModel.cameraRig.MoveTo(startPointModel.position, false);
            pathModel.cameraRig.RotateTo(startPointModel.rotation, false);

            // With audioId 0 no sound is started; status becomes Play in every branch.
            if (pathModel.audioId != 0)
            {
                if (pathModel.isNoStop)
                {
                    pathCtrl.pathStatus = PathStatus.Play;
                    // Any path sound already playing is stopped before this path's sound starts.
                    MonoSingleton<AudioManager>.Instance.StopPathSound();
                    // With isNoStop, audioPlaying stays true until the sound's completion callback
                    // clears it.
                    audioPlaying = true;
                    MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, pathModel.audioType, false, () =>
                    {
                        audioPlaying = false;
                    });
                }
                else
                {
                    pathCtrl.pathStatus = PathStatus.Play;
                    MonoSingleton<AudioManager>.Instance.StopPathSound();
                    MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, pathModel.audioType, false);
                }
            }
            else
            {
                pathCtrl.pathStatus = PathStatus.Play;
            }
        }

        /// <summary>
        /// 重新播放
        /// </summary>
        public override void RePlay()
        {
            angleA = 0f;
            angleB = 0f;
            Play();
        }

        public override void Pause()
        {
            OnPause();
            pathCtrl.pathStatus = PathStatus.Pause;
        }

        public override void UnPause()
        {
            // Resumes through OnPlay without moving the camera back to the start point.
            OnPlay();
            pathCtrl.pathStatus = PathStatus.Play;
        }

        public override void Stop()
        {
            OnStop();
            angleA = 0f;
            angleB = 0f;
            pathCtrl.pathStatus = PathStatus.Stop;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
        }

        protected override void Complete()
        {
            // Natural end: the same reset as Stop, but through OnComplete instead of OnStop.
            base.OnComplete();
            angleA = 0f;
            angleB = 0f;
            pathCtrl.pathStatus = PathStatus.Stop;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
        }
        #endregion
        public void UpdateAnimator()
        {

        }
    }
}
