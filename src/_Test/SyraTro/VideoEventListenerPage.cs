/*
 * Plays the video slot a user clicks and stops the previously clicked one, by listening to the
 * global pointer-click notification; Show and Hide only toggle visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class VideoEventListenerPage : BasePage
    {
        public static string PageName = "VideoEventListenerPage";
        VideoSlotController currentVideoCtrl;

        /// <summary>
        /// Subscribed in Start, so clicks are handled only after the object has been enabled once,
        /// and Hide does not unsubscribe.
        /// </summary>
        void Start()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnPointerClick);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }

        private void OnPointerClick(object arg)
        {
            // Clicks are ignored while a path is playing, and clicks on abilities other than
            // SelectVideoSlotAbility are ignored below.
            if (Singleton<PathManager>.Instance.isPlaying)
            {
                return;
            }

            SelectVideoSlotAbility ability = (arg as PointerEvent).sender as SelectVideoSlotAbility;
            if (ability == null)
            {
                return;
            }

            VideoSlotController videoCtrl = ability.model.controller as VideoSlotController;
            // The previous screen is stopped before another one starts; clicking the same screen
            // again toggles it between play and pause.
            if (currentVideoCtrl != null && currentVideoCtrl != videoCtrl)
            {
                currentVideoCtrl.Stop();
            }

            currentVideoCtrl = videoCtrl;
            videoCtrl.Play();
        }
    }
}
