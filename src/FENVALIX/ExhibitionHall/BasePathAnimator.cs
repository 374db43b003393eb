/*
 * Base for camera-path animators: the lifecycle methods (Init, Play, Pause, UnPause, Stop, RePlay,
 * Complete) are empty virtuals for subclasses such as RoamingAnimator to override, and the
 * protected On* helpers do the shared work. Each helper sets pathCtrl.pathStatus, broadcasts one
 * of the string events below through NotificationCenter, and may stop, pause or resume
 * AudioManager sound. Subclasses must assign pathModel and pathCtrl before calling any helper,
 * because the helpers dereference pathCtrl and the base Init assigns nothing.
 */
using RALNOZA;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Payload for the reached-point event, carrying the controller of the point the camera just
    /// arrived at; listeners receive it as the object argument.
    /// </summary>
    public class PathAnimatorEvent
    {
        public ABasePointController controller;

        public PathAnimatorEvent(ABasePointController controller)
        {
            this.controller = controller;
        }
    }

    public class BasePathAnimator
    {
        /// <summary>
        /// Event names used as NotificationCenter keys; a listener must register with the same
        /// string value to receive the matching broadcast, and all events except reached-point are
        /// sent with a null payload.
        /// </summary>
        public static string ANIM_ON_START_EVENT = "anim_on_start_event";
        public static string ANIM_ON_PAUSE_EVENT = "anim_on_pause_event";
        public static string ANIM_ON_STOP_EVENT = "anim_on_stop_event";
        public static string ANIM_ON_COMPLETE_EVENT = "anim_on_complete_event";
        public static string ANIM_ON_GROUP_COMPLETE_EVENT = "anim_on_group_complete_evet";
        public static string ANIM_ON_RECHED_POINT_EVENT = "anim_on_reached_point_event";

        protected ABasePathModel pathModel;
        protected ABasePathController pathCtrl;
        /// <summary>
        /// Set to true by OnPause only when a sound was actually playing; OnPlay reads it to decide
        /// whether to resume sound.
        /// </summary>
        protected bool soundIsPlayBeforePause;//暂停前声音是否播放
        protected bool musicIsPlayBeforePause;//暂停前背景音乐是否播放

        /// <summary>
        /// Empty in the base class; a subclass's Init is where pathModel and pathCtrl get assigned.
        /// </summary>
        public virtual void Init(ABasePathModel pathModel)
        {
        }

        public virtual void Play()
        {

        }

        public virtual void Pause()
        {

        }

        public virtual void UnPause()
        {

        }


        public virtual void Stop()
        {

        }

        public virtual void RePlay()
        {

        }

        protected virtual void Complete()
        {

        }



        /// <summary>
        /// 结束
        /// </summary>
        protected virtual void OnComplete()
        {
            // Marks the path stopped, tells listeners it finished, then stops any playing sound.
            pathCtrl.pathStatus = PathStatus.Stop;

            NotificationCenter.Instance.SendNotification(ANIM_ON_COMPLETE_EVENT, null);

            MonoSingleton<AudioManager>.Instance.StopSound();
        }

        /// <summary>
        /// Wraps the point's controller in a PathAnimatorEvent so listeners know which point was
        /// reached.
        /// </summary>
        protected void OnReachedPoint(ABasePointController ctrl)
        {
            NotificationCenter.Instance.SendNotification(ANIM_ON_RECHED_POINT_EVENT, new PathAnimatorEvent(ctrl));
        }

        protected void OnStart()
        {
            pathCtrl.pathStatus = PathStatus.Play;

            NotificationCenter.Instance.SendNotification(ANIM_ON_START_EVENT, null);
        }

        /// <summary>
        /// Resume counterpart of OnStart: it sends the same start event, and additionally resumes
        /// sound if a sound was playing when the path was paused.
        /// </summary>
        protected void OnPlay()
        {
            pathCtrl.pathStatus = PathStatus.Play;

            NotificationCenter.Instance.SendNotification(ANIM_ON_START_EVENT, null);
            if (soundIsPlayBeforePause)
            {
                MonoSingleton<AudioManager>.Instance.UnPauseSound();
            }
        }

        protected void OnStop()
        {
            pathCtrl.pathStatus = PathStatus.Stop;

            NotificationCenter.Instance.SendNotification(ANIM_ON_STOP_EVENT, null);
            MonoSingleton<AudioManager>.Instance.StopSound();

        }

        protected void OnPause()
        {
            pathCtrl.pathStatus = PathStatus.Pause;

            NotificationCenter.Instance.SendNotification(ANIM_ON_PAUSE_EVENT, null);

            // Sound is paused only when something is playing, so a later OnPlay does not unpause a
            // sound that was already silent.
            bool soundIsPlay = MonoSingleton<AudioManager>.Instance.SoundIsPlaying();
            if (soundIsPlay)
            {
                MonoSingleton<AudioManager>.Instance.PauseSound();
                this.soundIsPlayBeforePause = soundIsPlay;
            }

        }

    }
}
