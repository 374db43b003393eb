/*
 * Shows a right-click menu for a video slot at the mouse position. Show takes the VideoSlotModel
 * and derives its controller and video view from it. The buttons pick a video URL, open the
 * playback controls, delete the slot after confirmation, or change its layer order. A left click
 * on no UI object closes the menu.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class RightEditVideoPage : BasePage
    {
        public static string PageName = "RightEditVideoPage";

        public Button setVideoBtn;
        public Button ctrlVideoBtn;
        public Button delSlotBtn;
        public Button moveTopBtn;
        public Button moveBottomBtn;
        public Button moveUpBtn;
        public Button moveDownBtn;

        /// <summary>
        /// Taken from model.controller in Show. The set-video and delete handlers act through it.
        /// </summary>
        private VideoSlotController slotCtrl;
        private VideoSlotView slotView;
        private VideoSlotModel model;

        void Start()
        {
            setVideoBtn.onClick.AddListener(OnSetVideoBtn);
            ctrlVideoBtn.onClick.AddListener(OnCtrlVideoBtn);
            delSlotBtn.onClick.AddListener(OnDelSlotBtn);
            moveTopBtn.onClick.AddListener(OnMoveTopBtn);
            moveBottomBtn.onClick.AddListener(OnMoveBottomBtn);
            moveUpBtn.onClick.AddListener(OnMoveUpBtn);
            moveDownBtn.onClick.AddListener(OnMoveDownBtn);
        }

        /// <summary>
        /// Needs at least one selected video slot, but applies the chosen URL to slotCtrl from Show
        /// rather than to the selection. The menu stays open until a video is picked.
        /// </summary>
        private void OnSetVideoBtn()
        {
            var selectVideoCtrl = SlotManager.Instance.GetSelectedSlots<VideoSlotController>();
            if (selectVideoCtrl.Count == 0)
                return;
            PageManager.Instance.LoadPage(VideoListPage.PageName, null, (videoBackVo) =>
            {
                var backVo = videoBackVo as VideoBackVO;
                slotCtrl.SetVideoUrl(backVo.url);
                Hide();
            });
        }

        private void OnCtrlVideoBtn()
        {
            var selectVideo = SlotManager.Instance.GetSelectedSlots<VideoSlotController>();
            if (selectVideo.Count == 0)
                return;
            // The playback control page receives the first selected video controller.
            PageManager.Instance.LoadPage(VideoPlayerCtrlPage.PageName, selectVideo[0]);
            Hide();
        }

        private void OnDelSlotBtn()
        {
            // Without a controller from Show, nothing happens and the menu stays open.
            if (slotCtrl == null)
            {
                return;
            }

            PageManager.Instance.LoadPage(PopWinPage.PageName, "确定删除视频卡槽？", (confirm) =>
            {
                if ((bool) confirm)
                {
                    SlotManager.Instance.DeleteSlot(slotCtrl.id);
                }

                // Hides after either answer. The slot is deleted only on confirmation.
                Hide();
            });
        }

        /// <summary>
        /// Each layer handler passes the model from Show to LayerMeditor, typed as a video slot,
        /// and then hides.
        /// </summary>
        private void OnMoveTopBtn()
        {
            LayerMeditor.MoveTop<VideoSlotController>(model);
            Hide();
        }

        private void OnMoveBottomBtn()
        {
            LayerMeditor.MoveBottom<VideoSlotController>(model);
            Hide();
        }

        private void OnMoveUpBtn()
        {
            LayerMeditor.MoveUp<VideoSlotController>(model);
            Hide();
        }

        private void OnMoveDownBtn()
        {
            LayerMeditor.MoveDown<VideoSlotController>(model);
            Hide();
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Order matters here: the model is cast first, then the controller comes from it, and then
        /// the view comes from the controller.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            this.gameObject.SetActive(true);
            this.transform.position = Input.mousePosition;
            model = args as VideoSlotModel;
            slotCtrl = model.controller as VideoSlotController;
            slotView = slotCtrl.videoView;
        }

        /// <summary>
        /// A left click with no selected UI object closes the menu.
        /// </summary>
        private void LateUpdate()
        {
            if (Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject == null)
            {
                Hide();
            }
        }
    }
}
