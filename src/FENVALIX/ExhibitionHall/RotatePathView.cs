/*
 * Plays a rotate route by turning the camera rig around the center point's vertical axis each
 * frame in Update while the controller's status is Play. Play puts the rig on the start point in
 * Pause status, and UnPause starts it, optionally after the route audio. Update measures how far
 * the rig has swept from the start; once the configured angle is reached, it restarts the route or
 * completes it. The center and start points are fetched from PointManager on every property read.
 */
using DG.Tweening;
using FENVALIX.CameraController;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public class RotatePathView : BasePathView, IPoolItem
    {
        public static string PrefabName = "Items/Path/RotatePathView";
        public RotatePathModel pathModel { get { return model as RotatePathModel; } }
        /// <summary>
        /// Looked up by id on each read. Update reads these several times per frame.
        /// </summary>
        public RotateCenterPointModel centerPointModel { get { return PointManager.Instance.GetPointModel<RotateCenterPointModel>(pathModel.centerPointNetId); } }
        public RotateStartPointModel startPointModel { get { return PointManager.Instance.GetPointModel<RotateStartPointModel>(pathModel.startPointNetId); } }

        /// <summary>
        /// angleA and angleB hold the sweep covered in the first and second half of the circle.
        /// curAngle is their sum.
        /// </summary>
        private float angleA;
        private float angleB;
        private float curAngle;
        /// <summary>
        /// Degrees to turn this frame, signed by direction.
        /// </summary>
        private float timerDelatTime = 0;
        bool isNewPath;
        bool isPointAudioPlayOver;
        float angle360;

        /// <summary>
        /// Sets isNewPath and stops audio whatever the status. The pose and sweep counters are
        /// reset only when starting from Stop.
        /// </summary>
        public override void Play()
        {
            isNewPath = true;

            MonoSingleton<AudioManager>.Instance.StopPathSound();
            if (this.controller.pathStatus == PathStatus.Stop) 
            {
                this.pathModel.cameraRig.transform.position = this.startPointModel.position;
                this.pathModel.cameraRig.transform.eulerAngles = this.startPointModel.rotation;
                angleA = 0f;
                angleB = 0f;
                curAngle = 0f;
                timerDelatTime = 0f;
                this.controller.pathStatus = PathStatus.Pause;
                NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(startPointModel.controller));
                NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_PAUSE_EVENT, new PathAnimatorEvent(startPointModel.controller));
            }
        }

        public override void Pause()
        {

            MonoSingleton<AudioManager>.Instance.PausePathSound();
            this.controller.pathStatus = PathStatus.Pause;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_PAUSE_EVENT, new PathAnimatorEvent(startPointModel.controller));

            this.pathModel.pausePos = this.pathModel.cameraRig.position;
            this.pathModel.pauseRot = this.pathModel.cameraRig.rotation.eulerAngles;
        }

        /// <summary>
        /// Follows the same steps as RoamingPathView.UnPause but has no tweens. Update does the
        /// motion once the status is Play.
        /// </summary>
        public override void UnPause()
        {
            if (controller.pathStatus == PathStatus.Pause)
            {
                if (isNewPath)
                {
                    isNewPath = false;

                    if (pathModel.isNoStop && pathModel.audioId != 0)
                    {
                        isPointAudioPlayOver = false;
                        MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, () =>
                        {
                            isPointAudioPlayOver = true;
                            controller.pathStatus = PathStatus.Play;
                            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(startPointModel.controller));
                        });
                        return;
                    }
                    Timer.Register(1, () => {
                        MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, null);
                    });
                    controller.pathStatus = PathStatus.Play;
                    NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(startPointModel.controller));
                    return;
                }

                // While the route audio still blocks, only the audio resumes and the status stays
                // Pause.
                if (pathModel.isNoStop && pathModel.audioId != 0)
                {
                    if (isPointAudioPlayOver)
                    {
                        controller.pathStatus = PathStatus.Play;
                        MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(startPointModel.controller));
                    }
                    else
                    {
                        MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                    }
                }
                else
                {
                    controller.pathStatus = PathStatus.Play;
                    MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                    NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(startPointModel.controller));
                }

                // Always true here, since the new-path branch returned. The rig is moved back to
                // the pose saved by Pause.
                if (!isNewPath)
                {
                    pathModel.cameraRig.MoveTo(pathModel.pausePos, false);
                    pathModel.cameraRig.RotateTo(pathModel.pauseRot, false);
                }
            }
        }

        /// <summary>
        /// Stop and OnComplete reset the same counters and status, differing only in the event
        /// sent.
        /// </summary>
        public override void Stop()
        {
            angleA = 0f;
            angleB = 0f;
            curAngle = 0f;
            timerDelatTime = 0f;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
            this.controller.pathStatus = PathStatus.Stop;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_STOP_EVENT, new PathAnimatorEvent(startPointModel.controller));
        }

        public void UnLoad()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }

        public override void OnComplete()
        {
            angleA = 0f;
            angleB = 0f;
            curAngle = 0f;
            timerDelatTime = 0f;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
            this.controller.pathStatus = PathStatus.Stop;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, new PathAnimatorEvent(startPointModel.controller));
        }

        /// <summary>
        /// The turn per second equals speed. For example, speed 30 with a 0.02 s frame turns 0.6
        /// degrees; a direction of false negates it.
        /// </summary>
        void Update()
        {
            if (this.controller.pathStatus != PathStatus.Play)
            {
                return;
            }
            timerDelatTime = UnityEngine.Time.deltaTime * pathModel.speed * (pathModel.direction ? 1 : -1);
            this.pathModel.cameraRig.transform.RotateAround(this.centerPointModel.position, Vector3.up, timerDelatTime);

            // A looping full circle never ends, so the sweep check is skipped.
            if (pathModel.isRepeat && pathModel.angle == 360)
            {
                return;
            }

            // Signed angle from the rig's offset to the start's offset around up, in the range
            // -180 to 180. When direction is true it starts out negative.
            float angle = Vector3.SignedAngle(this.pathModel.cameraRig.transform.position - this.centerPointModel.position, this.startPointModel.position - this.centerPointModel.position, Vector3.up);
            
            // For direction true, take 90 degrees in: the angle is -90, giving angleA 90. At 270
            // degrees in, the angle is +90, giving angleB 90, while angleA stays near 180 from the
            // first half. The sum is then about 270.
            if (pathModel.direction)
            {
                if (angle < 0)
                {
                    angleA = Math.Abs(angle);
                }
                else
                {
                    angleB = 180 - angle;
                }
            }
            else
            {
                if (angle > 0)
                {
                    angleA = angle;
                }
                else
                {
                    angleB = 180 + angle;
                }
            }
            curAngle = angleA + angleB;

            // Targets of 360 or more become 359. The sum only nears 360 at a full turn and drops
            // right after, so an exact 360 could be missed.
            angle360 = this.pathModel.angle;
            if (this.pathModel.angle >= 360)
            {
                angle360 = 359;
            }
            // Looping restarts with Stop, Play and UnPause in the same frame, which resets the
            // sweep and puts the rig back on the start point. Otherwise OnComplete ends the route.
            if (curAngle >= angle360)
            {
                if (pathModel.isRepeat)
                {
                    Stop();
                    Play();
                    UnPause();
                }
                else
                {
                    OnComplete();
                }
            }
        }
    }
}
