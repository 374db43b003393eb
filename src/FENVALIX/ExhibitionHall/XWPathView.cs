/*
 * Moves a camera rig along a path of XW points as a pooled path view, switching the controller's
 * pathStatus between Stop, Pause and Play. Play snaps the rig to the first point and leaves the
 * path paused, and UnPause starts it, optionally after path narration has finished. Each point is
 * reached through a DOMove tween whose completion plays the point's audio and then schedules the
 * next point after the point's delay through a Timer. curIndex, pointModel, moveTweener,
 * delayTimer and isPointAudioPlayOver are shared by these callbacks, and ClearData resets them on
 * Stop or on completion.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class XWPathView : BasePathView, IPoolItem
    {
        public static string PrefabName = "Items/Path/XWPathView";

        public XWPathModel pathModel => model as XWPathModel;
        /// <summary>
        /// The index into the point list of the point currently targeted.
        /// </summary>
        private int curIndex;
        private Tween moveTweener;
        private Timer delayTimer;
        private XWPointModel pointModel;
        /// <summary>
        /// False while a no-stop point's narration or the opening no-stop path narration is still
        /// playing. During that time Pause does nothing and UnPause does not resume movement.
        /// </summary>
        private bool isPointAudioPlayOver = false;
        /// <summary>
        /// Set by Play so that the first UnPause starts the path instead of resuming it.
        /// </summary>
        private bool isNewPath;

        public override void Play()
        {
            // Acts only from Stop, so calling Play while paused or playing does nothing.
            if (controller.pathStatus == PathStatus.Stop)
            {
                isNewPath = true;
                curIndex = 0;
                pointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(pathModel.pointList[curIndex]);
                model.cameraRig.transform.position = pointModel.GetCameraPosition();
                model.cameraRig.transform.eulerAngles = pointModel.rotation;

                // The path is left in Pause with start and pause events sent, so the rig waits at
                // the first point until UnPause.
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

                    // With no-stop path narration, movement starts only in the narration's
                    // completion callback. Otherwise movement starts now and the path narration
                    // starts a second later without holding the camera.
                    if (pathModel.isNoStop && pathModel.audioId != 0)
                    {
                        isPointAudioPlayOver = false;
                        MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, () =>
                        {
                            InitTween(0);
                            isPointAudioPlayOver = true;
                            controller.pathStatus = PathStatus.Play;
                            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                        });
                    }
                    else
                    {
                        InitTween(0);
                        controller.pathStatus = PathStatus.Play;
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                        Timer.Register(1f, () => { MonoSingleton<AudioManager>.Instance.PlayPathSound(pathModel.audioId, "user", false, null); });
                    }
                }

                // moveTweener stays null until InitTween runs, so while the opening path narration
                // is still playing only that narration is resumed.
                if (moveTweener != null)
                {
                    // At a no-stop point with audio, nothing resumes until that audio has
                    // finished, and status stays Pause. The audio's own callback moves the path
                    // on.
                    if (pointModel.isNoStop == 1 && pointModel.audioId != 0)
                    {
                        if (isPointAudioPlayOver)
                        {
                            MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                            moveTweener?.Play();
                            delayTimer?.Resume();
                            controller.pathStatus = PathStatus.Play;
                            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                        }
                    }
                    else
                    {
                        MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                        moveTweener?.Play();
                        delayTimer?.Resume();
                        controller.pathStatus = PathStatus.Play;
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_START_EVENT, new PathAnimatorEvent(pointModel.controller));
                    }
                }
                else
                {
                    MonoSingleton<AudioManager>.Instance.UnPausePathSound();
                }
            }
        }

        public override void Pause()
        {
            // While a no-stop point's narration is playing, the pause request is dropped and
            // audio, tween and status are left untouched.
            if (pointModel.audioId != 0 && pointModel.isNoStop == 1 && !isPointAudioPlayOver)
            {
                return;
            }
            
            MonoSingleton<AudioManager>.Instance.PausePathSound();
            moveTweener?.Pause();
            delayTimer?.Pause();
            controller.pathStatus = PathStatus.Pause;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_PAUSE_EVENT, new PathAnimatorEvent(pointModel.controller));
        }

        private void OnReachedPoint()
        {
            // A no-stop point with audio holds the camera until the clip ends and only then starts
            // the delay. Other points start the delay at once and play their audio alongside it.
            if (pointModel.audioId != 0 && pointModel.isNoStop == 1)
            {
                isPointAudioPlayOver = false;
                MonoSingleton<AudioManager>.Instance.PlayPathSound(pointModel.audioId, "user", false, () =>
                {
                    isPointAudioPlayOver = true;
                    MoveNextPoint();
                });
            }
            else
            {
                MoveNextPoint();
                MonoSingleton<AudioManager>.Instance.PlayPathSound(pointModel.audioId, "user", false, null);
            }
        }
        
        private void MoveNextPoint()
        {
            // After pointModel.delay seconds, this advances to the next index. Past the end it
            // restarts from index 0 when isRepeat is set, and otherwise completes. For example,
            // with 3 points index 2 becomes 3, which is not below 3, so the path loops or ends.
            // The reached event is sent after InitTween, so it carries the newly targeted point.
            delayTimer = Timer.Register(pointModel.delay, () =>
            {
                // Clearing the field first means a later ClearData skips cancelling a timer that
                // has already fired.
                delayTimer = null;
                curIndex++;
                if (curIndex < model.pointList.Count)
                {
                    InitTween(curIndex);
                    NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, new PathAnimatorEvent(pointModel.controller));
                }
                else
                {
                    if (model.isRepeat)
                    {
                        InitTween(0);
                        NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, new PathAnimatorEvent(pointModel.controller));
                    }
                    else
                    {
                        OnComplete();
                    }
                }
            });
        }
        
        public override void Stop()
        {
            // Resets shared state, returns to Stop and stops path audio. OnComplete does the same
            // but sends the complete event instead of the stop event.
            ClearData();
            controller.pathStatus = PathStatus.Stop;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_STOP_EVENT, null);
            MonoSingleton<AudioManager>.Instance.StopPathSound();
        }

        public override void OnComplete()
        {
            ClearData();
            controller.pathStatus = PathStatus.Stop;
            NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, null);
            MonoSingleton<AudioManager>.Instance.StopPathSound();
        }

        private void ClearData()
        {
            pointModel = null;
            curIndex = 0;
            isPointAudioPlayOver = false;
            // Kill(false) ends the tween without completing it, so stopping does not trigger
            // OnReachedPoint.
            moveTweener?.Kill(false);
            moveTweener = null;
            delayTimer?.Cancel();
        }
        
        private void InitTween(int index)
        {
            curIndex = index;
            pointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(pathModel.pointList[curIndex]);
            // Duration 0 moves the rig without interpolation. The rotation is set directly, and
            // onComplete chains into OnReachedPoint to continue the path.
            moveTweener = model.cameraRig.transform.DOMove(pointModel.GetCameraPosition(), 0).SetEase(Ease.Linear);
            model.cameraRig.transform.eulerAngles = pointModel.rotation;
            moveTweener.onComplete = OnReachedPoint;
        }

        public override void RePlay()
        {
            // Stop resets the status to Stop first, which Play requires before it does anything.
            Stop();
            Play();
        }
        
        public void UnLoad()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
