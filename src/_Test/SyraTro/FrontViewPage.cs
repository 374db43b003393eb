/*
 * Steps through the image slots of one space in a front view. Show collects that space's image
 * slot controllers that have a non-zero sortNum, sorted by it, and then shows the clicked slot.
 * The step buttons and an auto-play timer change curFaceIndex, and UpdateChangedSubView clamps it,
 * picks the slot, sets the button states and panel texts, moves the camera and shows the hot-zone
 * markers. Show does nothing more when the slot is already current; Hide resets that slot to null
 * along with the list and the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class FrontViewPage: BasePage
    {
        public static string PageName
        {
            get
            {
                if (ExhibitionHallTool.IsMobilePlat)
                    return "FrontViewPageAPP";
                else
                    return "FrontViewPage";
            }
        }
       
        public Button nextSlotBtn;
        public Button preSlotBtn;
        public Button fristSlotBtn;
        public Button lastSlotBtn;
        public Toggle autoPlayToggle;
        public Button show2dBtn;
        public Button closeBtn;
        public Text mPanelNameText;
        public Text mPanelCodeText;
        /// <summary>
        /// Seconds since the last automatic step; toggling auto play and every step reset it to
        /// zero.
        /// </summary>
        private float timer;
        private List<QJImageSlotController> imageSlotControllerList = new List<QJImageSlotController>();
        private int curFaceIndex;
        public QJImageSlotController currentImageSlotCtrl;
        private Image autoPlayImg;
        
        private void Awake()
        {
            nextSlotBtn.onClick.AddListener(OnNextSlotBtnClicked);
            preSlotBtn.onClick.AddListener(OnPreSlotBtnClicked);
            show2dBtn.onClick.AddListener(OnShow2dBtnClicked);
            fristSlotBtn.onClick.AddListener(OnFristSlotBtnClicked);
            lastSlotBtn.onClick.AddListener(OnLastSlotBtnClicked);
            closeBtn.onClick.AddListener(Hide);
            autoPlayToggle.onValueChanged.AddListener(OnAutoPlay);
            // OnAutoPlay hides this background image while the toggle is on and shows it while it
            // is off.
            autoPlayImg = autoPlayToggle.transform.Find("Background").GetComponent<Image>();
        }

        private void OnAutoPlay(bool value)
        {
            // Resetting the timer means switching auto play on waits a full period before the
            // first step.
            timer = 0;
            autoPlayImg.enabled = !value;
        }

        private void Update()
        {
            if (autoPlayToggle.isOn)
            {
                timer+=Time.deltaTime;
                // At the last slot the increment is clamped back, e.g. with 3 slots index 2
                // becomes 3 and then 2 again, so auto play keeps moving the camera to the last
                // slot once per period.
                if (timer > ExhibitionHallConst.AUTOPLAY_WAIT_SECOND)
                {
                    timer = 0;
                    curFaceIndex++;
                    UpdateChangedSubView();
                }
            }
        }
        
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            // The field of view is set to 60 on every Show, even when the slot has not changed.
            Camera.main.fieldOfView = 60;
            // args must be a QJImageModel, or data is null and the next line throws.
            QJImageModel data = args as QJImageModel;
            ASlotControllerBase controller = data.controller;
            // A repeated Show for the current slot only activates the page; any other slot
            // rebuilds the list and the view.
            if(currentImageSlotCtrl!=controller)
            {
                 Singleton<PathManager>.Instance.Stop();
                 PageManager.Instance.UnLoadPage(MainPage.PageName);
                 PageManager.Instance.UnLoadPage(SortPage.PageName);

                 currentImageSlotCtrl = controller as QJImageSlotController;
                 GetAllPanelInCurrentSpace(data);
                 ShowCurrentMPanelInfo();
                 GameManager.Instance.isFrontViewActive = true;
                 // IndexOf gives -1 when the clicked slot was filtered out for a zero sortNum; the
                 // clamp then turns it into 0, so the first sorted slot is shown.
                 curFaceIndex = imageSlotControllerList.IndexOf(currentImageSlotCtrl);

                 GameManager.Instance.SwitchCameraStates(false);
                 GameManager.Instance.SwitchJoyCameraState(false);
                 UpdateChangedSubView();
            }
        }

        public override void Hide()
        {
            // Camera states are switched back on only when the current space type is not the one
            // named "分类"; in that space they stay off.
            if (SpaceManager.Instance.GetSpaceType(GameManager.Instance.currentSpaceId) !=
                ExhibitionHallTool.GetSpaceTypeIdByName("分类"))
            {
                GameManager.Instance.SwitchCameraStates(true);
                GameManager.Instance.SwitchJoyCameraState(true);
            }
            gameObject.SetActive(false);
            Singleton<WebGLSiteHelper>.Instance.SwitchPageByCurSpaceType(GameManager.Instance.currentSpaceId);
            GameManager.Instance.LoadCameraTransInfo(null);
            GameManager.Instance.isFrontViewActive = false;
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);

            // Must run before currentImageSlotCtrl is set to null below, because it reads that
            // slot's space id.
            ClearCloneFrontHud();
            timer =0;
            currentImageSlotCtrl = null;
            curFaceIndex = 0;
            imageSlotControllerList.Clear();
            // Setting isOn to false fires onValueChanged when the value changes, so OnAutoPlay
            // resets the timer and shows the background image again.
            autoPlayToggle.isOn = false;
            mPanelNameText.text = "";
            mPanelCodeText.text = "";
        }

        private void OnLastSlotBtnClicked()
        {
            // Any manual step turns auto play off first, through the same toggle event.
            autoPlayToggle.isOn = false;
            curFaceIndex = imageSlotControllerList.Count - 1;
            UpdateChangedSubView();
        }

        private void OnFristSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex = 0;
            UpdateChangedSubView();
        }

        private void OnNextSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex++;
            UpdateChangedSubView();
        }
        
        private void OnPreSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex--;
            UpdateChangedSubView();
        }

        private void UpdateChangedSubView()
        {
            // The index is clamped to 0..Count-1, e.g. 5 with 5 images becomes 4 and -1 becomes 0.
            // An empty list leaves nothing to step to, so only the buttons are updated.
            curFaceIndex = Mathf.Clamp(curFaceIndex, 0, imageSlotControllerList.Count - 1);
            if (imageSlotControllerList.Count == 0)
            {
                SetBtnStatus();
                return;
            }
            currentImageSlotCtrl = imageSlotControllerList[curFaceIndex];
            SetBtnStatus();
            ShowCurrentMPanelInfo();
            Singleton<WebGLSiteHelper>.Instance.MoveCamera(currentImageSlotCtrl.GetView<QJImageView>(),false); 
            FrontShowTriggerHud();
        }
        
        public void GetAllPanelInCurrentSpace(QJImageModel qJImageModel)
        {
            imageSlotControllerList.Clear();
            imageSlotControllerList = SlotManager.Instance.GetSlotControllers<QJImageSlotController>(qJImageModel.spaceId);
            // Slots with sortNum 0 are left out, and the rest are sorted ascending; OrderBy is
            // stable, so slots with equal numbers keep the order in which they were returned.
            imageSlotControllerList = imageSlotControllerList.FindAll(slot => slot.GetModel<QJImageModel>().sortNum != 0);
            imageSlotControllerList = imageSlotControllerList.OrderBy(slot => slot.GetModel<QJImageModel>().sortNum).ToList();
        }
        
        private void ShowCurrentMPanelInfo()
        {
            // The name and code shown come from the MPanelView model on the parent slot's
            // SlotParent, found through the image's parentId.
            var self = currentImageSlotCtrl.GetModel<QJImageModel>();
            var parentId = self.parentId;
            var mPanelSlotCtrl = SlotManager.Instance.GetSlotController(parentId);
            var mPanel = mPanelSlotCtrl.SlotParent;

            var mPanelView = mPanel.GetComponent<MPanelView>();
            var mPanelModel = mPanelView.model;
            mPanelNameText.text = mPanelModel.name;
            mPanelCodeText.text = mPanelModel.code;
        }
        
        private void SetBtnStatus()
        {
            // Previous is enabled only above the first slot and next only below the last, e.g.
            // with 3 slots index 1 enables both and index 2 disables next; the first and last
            // buttons stay enabled.
            preSlotBtn.interactable = curFaceIndex > 0;
            nextSlotBtn.interactable = curFaceIndex < imageSlotControllerList.Count - 1;
        }
        
        private void OnShow2dBtnClicked()
        {
            // With no view nothing happens; otherwise the 2D page opens and auto play is turned
            // off.
            var ctrl = currentImageSlotCtrl.GetView<QJImageView>();
            if (ctrl == null)
            {
                return;
            }
            Singleton<WebGLSiteHelper>.Instance.Show2DPageByImageCreateType(ctrl.controller.GetModel<QJImageModel>());
            autoPlayToggle.isOn = false;
        }

        /// <summary>
        /// 正视图显示热区标图
        /// </summary>
        public void FrontShowTriggerHud()
        {
            // Collects the trigger slots whose parent is the current image's model id and hands
            // them to CommodityBtnShowPage to draw.
            List<TriggerSlotController> triggerList = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(currentImageSlotCtrl.model.id);

            CommodityBtnShowPage commodityBtnShowPage = PageManager.Instance.GetPage<CommodityBtnShowPage>(CommodityBtnShowPage.PageName);
            commodityBtnShowPage.ShowFrontViewHud(triggerList);
        }
        /// <summary>
        /// 清除正视图热区标图
        /// </summary>
        public void ClearCloneFrontHud()
        {
            // Rather than removing markers itself, this loads CommodityBtnShowPage again with the
            // current slot's space id.
            PageManager.Instance.LoadPage(CommodityBtnShowPage.PageName, currentImageSlotCtrl.model.spaceId);
        }
    }
}
