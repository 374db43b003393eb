/*
 * Shows a single exhibit image head-on on mobile and lets the user swipe between the images of the
 * current space. Show receives an image model and builds the ordered list of image slots in that
 * space. It switches off the free camera controllers, moves the camera to face the chosen slot,
 * and loads the top tip page and the trigger HUD for that slot. Update turns a short one-finger
 * horizontal swipe into a step back or forward through that list, and ChangeFrontView re-targets
 * the camera, the HUDs and the tip page to the new slot. Hide restores the camera controllers and
 * pages, and clears currentImageSlotCtrl so the next Show rebuilds everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;
using System.Linq;
using System;


namespace _Test.SyraTro
{
    public class FrontViewPageAPP : BasePage
    {
        public static string PageName = "FrontViewPageAPP";

        public Button closeBtn;

        /// <summary>
        /// Position of currentImageSlotCtrl within imageSlotControllerList; each swipe moves it by
        /// one, and ChangeFrontView clamps it into range.
        /// </summary>
        private int curFaceIndex = 0;
        // 当前图片控制器
        public QJImageSlotController currentImageSlotCtrl;
        /// <summary>
        /// Filtered image slots of the space being viewed, ordered by sortNum;
        /// GetAllPanelInCurrentSpace rebuilds them on each Show that changes the slot.
        /// </summary>
        private List<QJImageSlotController> imageSlotControllerList = new List<QJImageSlotController>();

        /// <summary>
        /// Minimum horizontal travel in pixels for a swipe to count, set in Start to a tenth of the
        /// screen width; a 1080-pixel-wide screen gives 108.
        /// </summary>
        private float xoffectMin;
        private float xStartPos;
        private float xEndPos;
        /// <summary>
        /// Timestamp taken when the finger goes down, used to reject presses held longer than 800
        /// timestamp units.
        /// </summary>
        private long timer;

        private void Start()
        {
            xoffectMin = Screen.width / 10f;
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            Camera.main.fieldOfView = 60;
            QJImageModel imgModel = args as QJImageModel;
            QJImageSlotController imgCtrl = imgModel.controller as QJImageSlotController;
            // Showing the slot that is already current does nothing, so repeated calls don't
            // reload pages or move the camera again.
            if (currentImageSlotCtrl != imgCtrl)
            {
                GetAllPanelInCurrentSpace(imgModel);
                // IndexOf gives -1 when the slot was filtered out (sortNum 0 or empty url); a
                // swipe either way then clamps to index 0, since -1+1 is 0 and -1-1 clamps to 0.
                curFaceIndex = imageSlotControllerList.IndexOf(imgCtrl);
                currentImageSlotCtrl = imgCtrl;
                // Both camera controllers stay off while the front view is active; Hide turns them
                // back on unless the space is of the type it checks.
                GameManager.Instance.SwitchCameraStates(false);
                GameManager.Instance.SwitchJoyCameraState(false);

                PageManager.Instance.LoadPage("TopUITipPage", imgModel);
                PageManager.Instance.UnLoadPage(MainPage.PageName);
                WebGLSiteHelper.Instance.MoveCamera(currentImageSlotCtrl.GetView<QJImageView>(),false);

                FrontShowTriggerHud();

                GameManager.Instance.isFrontViewActive = true;
            }
        }

        public override void Hide()
        {
            long id = SpaceManager.Instance.GetSpaceType(GameManager.Instance.currentSpaceId);
            string name = ExhibitionHallTool.GetSpaceTypeNameById(id);
            long type = ExhibitionHallTool.GetSpaceTypeIdByName("分类");
            // Camera controllers are re-enabled only when the current space's type differs from
            // the type looked up by that name; for that type they stay off.
            if(id != type)
            {
                GameManager.Instance.SwitchCameraStates(true);
                GameManager.Instance.SwitchJoyCameraState(true);
            }

            //添加切换回主界面的摄像机控制器
            WebGLSiteHelper.Instance.SwitchPageByCurSpaceType(GameManager.Instance.currentSpaceId);

            GameManager.Instance.LoadCameraTransInfo();
            ClearCloneFrontHud();
            PageManager.Instance.UnLoadPage("TopUITipPage");
            // Clearing the current slot makes the next Show treat any slot as new and rebuild the
            // list.
            currentImageSlotCtrl = null;
            GameManager.Instance.isFrontViewActive = false;
            gameObject.SetActive(false);
            PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName)?.ClearHUD();
        }


        /// <summary>
        /// Collects the image slots of the model's space, drops those with sortNum 0 or no image
        /// url, and orders the rest by ascending sortNum; sortNums 3, 0 and 1 with all urls set
        /// give the list 1, 3.
        /// </summary>
        public void GetAllPanelInCurrentSpace(QJImageModel qJImageModel)
        {
            // Empties the old list object before the field is pointed at the fresh list returned
            // below.
            imageSlotControllerList.Clear();
            imageSlotControllerList = SlotManager.Instance.GetSlotControllers<QJImageSlotController>(qJImageModel.spaceId);
            //剔除1 号元素
            imageSlotControllerList = imageSlotControllerList.FindAll(slot => slot.GetModel<QJImageModel>().sortNum != 0);
            //剔除未加载的元素
            imageSlotControllerList = imageSlotControllerList.FindAll(
                slot =>
                {
                    return !string.IsNullOrEmpty(slot.GetModel<QJImageModel>().imageVo.url);
                });
            //排序
            imageSlotControllerList =
                imageSlotControllerList.OrderBy(slot => slot.GetModel<QJImageModel>().sortNum).ToList();
        }

        public void FrontShowTriggerHud()
        {
            // Trigger slots whose parent id is the current image's model id are handed to
            // CommodityBtnShowPage to show in the front view.
            var sloftCtrlList=SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(currentImageSlotCtrl.model.id);
            var page = PageManager.Instance.GetPage<CommodityBtnShowPage>("CommodityBtnShowPage");
            page.ShowFrontViewHud(sloftCtrlList);
        }

        public void ClearCloneFrontHud()
        {
            var page = PageManager.Instance.GetPage<CommodityBtnShowPage>("CommodityBtnShowPage");
            page.HideFrontViewHud();
        }

        public void ChangeFrontView()
        {
            // Keeps the index inside the list: stepping back from 0 stays at 0, and with five
            // slots stepping forward from 4 stays at 4.
            curFaceIndex = Mathf.Clamp(curFaceIndex, 0, imageSlotControllerList.Count - 1);
            currentImageSlotCtrl = imageSlotControllerList[curFaceIndex];
            WebGLSiteHelper.Instance.MoveCamera(currentImageSlotCtrl.GetView<QJImageView>(),false);
            FrontShowTriggerHud();

            var appPage = PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName);
            // The BrateRelPage HUD marker moves to the new slot's view position with a red icon of
            // size 3; the null-conditional call skips this when GetPage returns null.
            ElementHUDData hudData = new ElementHUDData()
            {
                myElementId = currentImageSlotCtrl.GetModel<QJImageModel>().elementId,
                iconSize = 3f,
                iconColor = Color.red,
                viewPosition = currentImageSlotCtrl.view.transform.position,
            };
            appPage?.ChangeHUDPos(hudData);
            // Reloads the top tip page with the new slot's model so its info follows the swipe.
            PageManager.Instance.LoadPage<TopUITipPage>("TopUITipPage", currentImageSlotCtrl.GetModel<QJImageModel>());
        }

        private void OnNextSlotBtnClicked()
        {
            curFaceIndex++;
            ChangeFrontView();
        }

        private void OnPreSlotBtnClicked()
        {
            curFaceIndex--;
            ChangeFrontView();
        }

        // Update is called once per frame
        public void Update()
        {

            // Runs only with exactly one touch; the mouse-button calls below then read that touch,
            // as Unity maps the first touch to mouse button 0 by default.
            if (Input.touchCount != 1) return;
            if (isPause) return;
            // 按下
            if (Input.GetMouseButtonDown(0))
            {
                //获取按下开始位置
                xStartPos = Input.mousePosition.x;
                timer = Convert.ToInt64(Utils.GetTimeStamp());
            }
            //抬起
            if (Input.GetMouseButtonUp(0))
            {
                // A press longer than 800 timestamp units is not a swipe and is ignored.
                if (Convert.ToInt64(Utils.GetTimeStamp())-timer > 800) return;
                //获取按下抬起位置
                xEndPos = Input.mousePosition.x;

                float xdistance = xEndPos - xStartPos;
                // On a 1080-pixel-wide screen, a move from x 500 to x 380 gives -120, past the 108
                // threshold, so it counts as a left swipe and goes to the next slot.
                if (Mathf.Abs(xdistance) <= xoffectMin) return;
                //往右滑——pre
                if (xdistance > 0)
                {
                    OnPreSlotBtnClicked();
                }
                //往左滑——next
                else
                {
                    OnNextSlotBtnClicked();
                }
            }
        }

    }
}
