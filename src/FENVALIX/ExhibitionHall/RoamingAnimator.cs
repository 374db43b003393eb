/*
 * Moves a camera rig through a path's points one at a time using DOTween. The sequence is a loop:
 * StartAction tweens the rig to the current point, OnReachedPoint rotates it and may play that
 * point's audio, and ReachedAction waits the point's delay before advancing curIndex and calling
 * StartAction again. At the end the path either replays from index 0 or completes. Pause and
 * UnPause act on the rig's tweens and on the single delayTimer, and isPaused makes timers created
 * during a pause start paused. Play, Stop and Complete call Timer.CancelAllRegisteredTimers, which
 * cancels every registered Timer, not only this animator's.
 */
using DG.Tweening;
using RALNOZA;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace FENVALIX.ExhibitionHall
{
    //漫游动画算法控制
    public class RoamingAnimator : BasePathAnimator
    {

        /// <summary>
        /// Index of the point currently being moved to or waited at.
        /// </summary>
        private int curIndex = 0;

        private Tween moveTweener;

        /// <summary>
        /// Only one delay timer is kept; a new one replaces and cancels the previous.
        /// </summary>
        private Timer delayTimer;

        /// <summary>
        /// Read by ReachedAction so a delay timer registered while paused is paused right away.
        /// </summary>
        private bool isPaused = false;

        /// <summary>
        /// Set to true when a point's audio starts and back to false once ReachedAction schedules
        /// the next step.
        /// </summary>
        private bool downloadAudio = false;

        /// <summary>
        /// Resets to the first point in the stopped state and snaps the rig there only when it is
        /// more than 1 unit away.
        /// </summary>
        public override void Init(ABasePathModel path)
        {
            pathModel = path;
            pathCtrl = path.controller;


            curIndex = 0;
            pathCtrl.pathStatus = PathStatus.Stop;
            if (Vector3.Distance(this.pathModel.cameraRig.position, GetCurPoitModel.position) > 1)
            {
                var model = GetCurPoitModel;
                Vector3 pos = model.position;
                // XWPointModel points supply their own camera position instead of the raw point
                // position.
                if (model is XWPointModel)
                {
                    pos = (model as XWPointModel).GetCameraPosition();
                }
                path.cameraRig.MoveTo(pos, false);
                path.cameraRig.RotateTo(model.rotation, false);
            }
        }

        /// <summary>
        /// Play requires a camera rig; without one it returns before changing status or sending any
        /// event.
        /// </summary>
        public override void Play()
        {
            if (pathModel.cameraRig == null)
            {
                return;
            }

            OnStart();
            isPaused = false;

            // Cancels every registered Timer, not only delayTimer.
            Timer.CancelAllRegisteredTimers();

            if (pathModel.audioId != 0)
            {
                // With isNoStop the path audio plays first and StartAction is passed as
                // PlaySound's callback, so movement waits until AudioManager invokes it; otherwise
                // movement and audio start together.
                if (pathModel.isNoStop)
                {
                    MonoSingleton<AudioManager>.Instance.PlaySound(pathModel.audioId, pathModel.audioType, false, () =>
                    {
                        StartAction();
                    });
                }
                else
                {
                    StartAction();
                    MonoSingleton<AudioManager>.Instance.PlaySound(pathModel.audioId, pathModel.audioType, false);
                }
                return;
            }
            StartAction();
        }

        public override void Pause()
        {
            if (pathModel.cameraRig == null)
            {
                return;
            }

            OnPause();
            isPaused = true;

            // DOPause pauses every tween targeting the rig transform, so both the move and the
            // rotation freeze.
            pathModel.cameraRig.transform.DOPause();
            this.delayTimer?.Pause();
        }

        /// <summary>
        /// No camera-rig check here, unlike Pause.
        /// </summary>
        public override void UnPause()
        {
            OnPlay();
            isPaused = false;
            this.delayTimer?.Resume();
            pathModel.cameraRig.transform.DOPlay();
        }

        public override void RePlay()
        {
            if (pathModel.cameraRig == null)
            {
                return;
            }

            // Kills the rig's tweens and rewinds to point 0 before Play starts again; base.RePlay
            // is empty.
            this.curIndex = 0;
            pathModel.cameraRig.transform.DOKill();
            moveTweener = null;

            this.Play();
            base.RePlay();
        }

        /// <summary>
        /// OnStop already sets the status to Stop and stops the sound; the delay timer and tweens
        /// are cleared after it.
        /// </summary>
        public override void Stop()
        {
            this.OnStop();
            isPaused = false;
            pathCtrl.pathStatus = PathStatus.Stop;

            delayTimer?.Cancel();
            delayTimer = null;
            moveTweener = null;

            if (pathModel.cameraRig == null)
            {
                return;
            }
            pathModel.cameraRig.transform.DOKill(false);
            Timer.CancelAllRegisteredTimers();

        }

        /// <summary>
        /// Cleanup mirrors Stop, but the completion event is sent last through base.OnComplete.
        /// </summary>
        protected override void Complete()
        {
            pathCtrl.pathStatus = PathStatus.Stop;

            delayTimer = null;
            moveTweener = null;

            // Without a camera rig this returns before base.OnComplete, so no completion event is
            // sent.
            if (pathModel.cameraRig == null)
            {
                return;
            }
            pathModel.cameraRig.transform.DOKill(false);
            Timer.CancelAllRegisteredTimers();
            base.OnComplete();
        }


        private void StartAction()
        {
            if (pathModel.cameraRig == null)
            {
                return;
            }

            // An index past the end wraps back to the first point.
            if (curIndex >= pathModel.pointList.Count)
            {
                curIndex = 0;
            }

            pathCtrl.pathStatus = PathStatus.Play;

            // Travel time is distance divided by speed: 10 units at speed 2 gives 5 seconds.
            float time = Vector3.Distance(this.pathModel.cameraRig.position, GetCurPoitModel.position) /
                pathModel.speed;

            // The first point and jumpToNext points are reached in 0.01 seconds, which is
            // effectively a jump.
            if (curIndex == 0)
            {
                time = 0.01f;
            }
            if (GetCurPoitModel.jumpToNext)
            {
                time = 0.01f;
            }

            if (curIndex == pathModel.pointList.Count)
            {
                RePlay();
                return;
            }
            var model = GetCurPoitModel;
            Vector3 pos = model.position;
            if (model is XWPointModel)
            {
                pos = (model as XWPointModel).GetCameraPosition();
            }

            moveTweener = null;
            // A linear move whose completion starts the reached-point handling.
            moveTweener = pathModel.cameraRig.transform.DOMove(pos, time).SetEase(Ease.Linear)
                .OnComplete(OnReachedPoint);
        }



        /// <summary>
        /// Announces arrival, rotates to the point's rotation over rotateTime, then handles the
        /// point's audio before moving on.
        /// </summary>
        private void OnReachedPoint()
        {
            if (pathModel.cameraRig == null)
            {
                return;
            }

            OnReachedPoint(this.GetCurPoitModel.controller);

            DebugHelper.Log($"pathModel.rotateTime:{pathModel.rotateTime}");
            pathModel.cameraRig.transform.DORotate(GetCurPoitModel.rotation, pathModel.rotateTime).OnComplete(() =>
            {
                if (this.GetCurPoitModel.audioId != 0)
                {
                    MonoSingleton<AudioManager>.Instance.StopSound();
                    downloadAudio = true;
                    // The point's isNoStop is an int compared to 1, unlike the bool on the path
                    // model; with 1, advancing waits for OnSoundWait.
                    if (GetCurPoitModel.isNoStop == 1)
                    {
                        MonoSingleton<AudioManager>.Instance.PlaySound(GetCurPoitModel.audioId,
                           GetCurPoitModel.audioType, false, (OnSoundWait));
                    }
                    else
                    {
                        // Otherwise audio plays in the background and the delay countdown starts
                        // at once.
                        MonoSingleton<AudioManager>.Instance.PlaySound(GetCurPoitModel.audioId,
                            GetCurPoitModel.audioType, false, (OnSoundEnd));
                        this.ReachedAction();
                    }
                }
                else
                {
                    ReachedAction();
                }
            });
        }

        /// <summary>
        /// Does not advance if the path was stopped while the point audio was playing.
        /// </summary>
        private void OnSoundWait()
        {
            if (pathCtrl.pathStatus == PathStatus.Stop)
            {
                return;
            }
            // Calls UnPauseSound when the path has its own audio before continuing.
            if (pathModel.audioId != 0)
            {
                MonoSingleton<AudioManager>.Instance.UnPauseSound();
            }

            ReachedAction();
        }

        private void OnSoundEnd()
        {
            if (pathModel.audioId != 0)
            {
                MonoSingleton<AudioManager>.Instance.UnPauseSound();
            }
        }

        /// <summary>
        /// Schedules the step after the point's delay; when the index is already past the end,
        /// nothing is scheduled.
        /// </summary>
        private void ReachedAction()
        {
            if (curIndex >= pathModel.pointList.Count)
            {

                return;
            }
            downloadAudio = false;
            // Cancelling first keeps at most one pending advance, so a late callback cannot
            // advance the index twice.
            if (delayTimer != null)
            {
                Timer.Cancel(delayTimer);
            }
            delayTimer = Timer.Register(GetCurPoitModel.delay, () =>
            {
                curIndex++;
                // With 3 points, the timer at index 2 makes curIndex 3, which equals the count, so
                // the path replays if isRepeat is set and completes otherwise.
                if (curIndex >= pathModel.pointList.Count)
                {
                    if (pathModel.isRepeat)
                    {
                        RePlay();
                        return;
                    }
                    Complete();
                    return;
                }
                StartAction();

            });
            if (isPaused)
            {
                delayTimer.Pause();
            }
        }

        /// <summary>
        /// Indexes pointModelList with curIndex.
        /// </summary>
        private ABasePointModel GetCurPoitModel => pathModel.pointModelList[curIndex];
    }
}
