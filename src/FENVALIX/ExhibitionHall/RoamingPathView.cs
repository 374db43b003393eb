/*
 * Plays a roaming route by moving the camera rig from point to point with DOTween and reporting
 * progress as NotificationCenter events. Play puts the rig on the first point and leaves the route
 * paused; UnPause starts it. InitTween builds a linear move to the current point. OnReachedPoint
 * then turns the rig to that point's rotation and plays its audio, and MoveToNextPoint waits the
 * point's delay before moving on, wrapping to the first point when the route loops. curIndex,
 * pointModel and the tween and timer handles are shared across these steps, and ClearData resets
 * them on Stop and OnComplete.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using FENVALIX.CameraController;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPathView : BasePathView, IPoolItem
    {
        public static string PrefabName = "Items/Path/RoamingPathView";
        /// <summary>
        /// Casts the bound model. It yields null if the model is another route kind.
        /// </summary>
        public RoamingPathModel pathModel { get { return model as RoamingPathModel; } }
        private int curIndex = 0;

        private Tween moveTweener;
        private Timer delayTimer;
        private Tween rotateTweener;
        private RoamingPointModel pointModel;
        /// <summary>
        /// False while a point or route audio that must finish before moving on is still playing.
        /// Pause and the mid-route resume do nothing while it is false.
        /// </summary>
        private bool isPointAudioPlayOver;
        /// <summary>
        /// True from Play until the first UnPause. That first UnPause starts motion from the first
        /// point instead of resuming tweens.
        /// </summary>
        private bool isNewPath;
        
        /// <summary>
        /// Acts only when the route is stopped. It reads pointList[0], so the route needs at least
        /// one point. It sets the status to Pause and sends both start and pause events, leaving
        /// the actual motion to UnPause.
        /// </summary>
        public override void Play()
        {
            if (this.controller.pathStatus == PathStatus.Stop)
            {
                isNewPath = true;
                curIndex = 0;

                this.pointModel = PointManager.Instance.GetPointModel<RoamingPointModel>(pathModel.pointList[curIndex]);
                
                pathModel.cameraRig.transform.position = pointModel.position;
                pathModel.cameraRig.transform.eulerAngles = pointModel.rotation;

                controller.pathStatus = PathStatus.Pause;
                NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_PAUSE_EVENT, new PathAnimatorEvent(pointModel.controller));

            }

        }
        public override void UnPause()
        {
            if (controller.pathStatus == PathStatus.Pause)
            {
                if (isNewPath)
                {
                    isNewPath = false;

                    // When the route has its own audio and isNoStop is set, motion waits for that
                    // audio to end. The callback then builds the first tween and marks the route
                    // as playing.
                    if (pathModel.isNoStop && pathModel.audioId != 0)
                    {
                        isPointAudioPlayOver = false;
                        MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, () => 
                        {
                            isPointAudioPlayOver = true;
                            InitTween(0);
                            controller.pathStatus = PathStatus.Play;
                            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                        });
                        return;
                    }
                    // Otherwise the route audio starts one second later without holding anything
                    // back, and motion begins at once.
                    Timer.Register(1, () => {
                        MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, null);
                    });
                    InitTween(0);
                    controller.pathStatus = PathStatus.Play;
                    NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                    return;
                }

                // Resuming mid-route. If the current point's audio must finish first, tweens,
                // timer and audio resume only once that audio is over; until then the status stays
                // Pause.
                if (this.moveTweener != null)
                {
                    if (pointModel.isNoStop == 1 && pointModel.audioId != 0)
                    {
                        if (isPointAudioPlayOver)
                        {
                            moveTweener.Play();
                            rotateTweener?.Play();
                            delayTimer?.Resume();
                            controller.pathStatus = PathStatus.Play;
                            MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                        }
                    }
                    else
                    {
                        moveTweener.Play();
                        rotateTweener?.Play();
                        delayTimer?.Resume();
                        controller.pathStatus = PathStatus.Play;
                        MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                    }

                   
                }
                // isNewPath is always false here, since the new-path branch returned. The rig
                // snaps back to the pose saved by Pause before the resumed tween moves it on.
                if (!isNewPath)
                {
                    pathModel.cameraRig.transform.position = pathModel.pausePos;
                    pathModel.cameraRig.transform.rotation = Quaternion.Euler(pathModel.pauseRot);
                }
               
            }
        }
       

        /// <summary>
        /// Runs when a move tween completes and turns the rig to the point's rotation over the
        /// route's rotateTime. If the point has audio and isNoStop is 1, the next move is scheduled
        /// only after that audio ends. Otherwise the next move is scheduled at once and the audio
        /// plays alongside it.
        /// </summary>
        private void OnReachedPoint()
        {
            rotateTweener = this.model.cameraRig.transform.DORotate(this.pointModel.rotation, this.pathModel.rotateTime).OnComplete(() => 
            {
                this.rotateTweener = null;
                if (pointModel.audioId != 0 && pointModel.isNoStop == 1)
                {
                    this.isPointAudioPlayOver = false;
                    MonoSingleton<AudioManager>.Instance.PlayPathSound(pointModel.audioId, "user", false, () => 
                    {
                        MoveToNextPoint();
                        this.isPointAudioPlayOver = true;
                    });
                }
                else 
                {
                    MoveToNextPoint();
                    MonoSingleton<AudioManager>.Instance.PlayPathSound(pointModel.audioId, "user");
                }

            });
        }

        /// <summary>
        /// After the point's delay, advances curIndex. With 3 points and index 2, the next index 3
        /// is past the end: a looping route restarts at index 0 and a non-looping one completes.
        /// The reached-point event is sent before the next tween is built.
        /// </summary>
        private void MoveToNextPoint() 
        {
            this.delayTimer = Timer.Register(pointModel.delay, () => 
            {
                this.delayTimer = null;
                curIndex = curIndex + 1;
                if (curIndex < pathModel.pointList.Count)
                {
                    NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, new PathAnimatorEvent(pointModel.controller));

                    InitTween(curIndex);
                }
                else
                {
                    if (model.isRepeat)
                    {
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, new PathAnimatorEvent(pointModel.controller));
                        InitTween(0);
                    }
                    else
                    {
                        this.OnComplete();
                        return;
                    }
                }
            });
        }

        /// <summary>
        /// Ignored while blocking point audio is still playing, so a route cannot pause
        /// mid-narration. Otherwise it freezes the tweens, timer and audio, then saves the rig's
        /// position and rotation for UnPause to restore.
        /// </summary>
        public override void Pause()
        {
            if (pointModel.audioId != 0 && pointModel.isNoStop == 1 && !isPointAudioPlayOver) return;
            this.moveTweener.Pause();
            this.delayTimer?.Pause();
            this.rotateTweener?.Pause();
            MonoSingleton<AudioManager>.Instance.PausePathSound();
            this.controller.pathStatus = PathStatus.Pause;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_PAUSE_EVENT, new PathAnimatorEvent(this.pointModel.controller));

            this.pathModel.pausePos = this.pathModel.cameraRig.position;
            this.pathModel.pauseRot = this.pathModel.cameraRig.rotation.eulerAngles;
        }

        /// <summary>
        /// Stop and OnComplete run the same teardown and differ only in the event they send.
        /// </summary>
        public override void Stop() 
        {
            ClearData();
            this.controller.pathStatus = PathStatus.Stop;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_STOP_EVENT);
        }

        public override void OnComplete() 
        {
            ClearData();
            this.controller.pathStatus = PathStatus.Stop;
            MonoSingleton<AudioManager>.Instance.StopPathSound();
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_COMPLETE_EVENT);
        }

        /// <summary>
        /// Kills the tweens and cancels the delay timer so that no pending callback moves the route
        /// on after it has ended.
        /// </summary>
        private void ClearData() 
        {
            this.pointModel = null;
            curIndex = 0;
            isPointAudioPlayOver = false;
            moveTweener.Kill();
            moveTweener = null;
            rotateTweener.Kill();
            rotateTweener = null;
            delayTimer?.Cancel();
        }

        /// <summary>
        /// Also sets curIndex, so both MoveToNextPoint and the loop restart go through here.
        /// Duration is distance divided by speed: a rig 10 units from the point at speed 2 takes 5
        /// seconds. jumpToNext makes the duration 0, so the rig jumps straight there.
        /// </summary>
        private void InitTween(int index)
        {
            curIndex = index;
            this.pointModel = PointManager.Instance.GetPointModel<RoamingPointModel>(pathModel.pointList[curIndex]);
            Vector3 position = this.pathModel.cameraRig.position;
            Vector3 pointPosition = this.pointModel.position;
            float duration = Vector3.Distance(position, pointPosition) / this.pathModel.speed;
            if (pointModel.jumpToNext)
            {
                duration = 0f;
            }
            moveTweener = this.model.cameraRig.transform.DOMove(this.pointModel.position, duration, false).SetEase(Ease.Linear);
            this.moveTweener.onComplete = new TweenCallback(this.OnReachedPoint);
        }

        /// <summary>
        /// Stop followed by Play, which leaves the route paused on the first point until UnPause.
        /// </summary>
        public override void RePlay()
        {
            Stop();
            Play();
        }

        /// <summary>
        /// Hands the view's GameObject back to the pool manager.
        /// </summary>
        public void UnLoad()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }
    }
}
