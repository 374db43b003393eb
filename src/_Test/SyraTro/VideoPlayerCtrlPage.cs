/*
 * Small control panel for a VideoSlotController passed to Show. The play, stop and close buttons
 * call the controller, and the play button label is set from IsPlay after each action. Close
 * pauses the player before hiding. A null argument leaves the page as it was and keeps the
 * previous controller.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VideoPlayerCtrlPage : BasePage
    {
        public static readonly string PageName = "VideoPlayerCtrlPage";

        private VideoSlotController player;

        public Button playBtn;
        public Button stopBtn;
        public Button closeBtn;


        private void Awake()
        {
            playBtn.onClick.AddListener(OnPlayBtn);
            stopBtn.onClick.AddListener(OnStopBtn);
            closeBtn.onClick.AddListener(OnCloseBtn);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            if (args == null)
                return;
            // The argument must be a VideoSlotController; any other type throws on this cast.
            player = (VideoSlotController)args;
            gameObject.SetActive(true);
            playBtn.GetComponentInChildren<Text>().text = player.IsPlay() ? "暂停" : "暂停";
        }


        private void OnPlayBtn()
        {
            player?.Play();
            playBtn.GetComponentInChildren<Text>().text = player.IsPlay() ? "播放" : "暂停";
        }


        private void OnStopBtn()
        {
            player?.Stop();
            playBtn.GetComponentInChildren<Text>().text = player.IsPlay() ? "暂停" : "暂停";
        }

        private void OnCloseBtn()
        {
            player?.Pause();
            Hide();
        }
    }
}
