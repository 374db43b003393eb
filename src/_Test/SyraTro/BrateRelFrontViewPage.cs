/*
 * Shows a swipeable front view of the items listed on BrateRelPage. Show takes the chosen item,
 * borrows that page's item list, turns off the free and joystick cameras, flies the camera rig to
 * face the item, and shows its trigger HUD and the TopUITipPage tip. While the page is active,
 * Update turns a quick horizontal swipe into a step to the previous or next item, and
 * ChangeFrontView repeats the camera move, HUD and tip for the item at the new index. Hide
 * reverses this: it re-enables the cameras unless the current space type is the one named 分类,
 * switches pages by space type, clears the HUDs and marks the front view inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class BrateRelFrontViewPage : BasePage
    {
        public static string PageName = nameof(BrateRelFrontViewPage);
        /// <summary>
        /// Holds the same list object as BrateRelPage.items once GetAllPanelInCurrentSpace has run,
        /// so changes that page makes to its list are seen here.
        /// </summary>
        List<BrateRelItem> itmes = new List<BrateRelItem>();
        public Button closeBtn;
        int curFaceIndex;
        /// <summary>
        /// Minimum horizontal swipe distance in pixels, set in Start to a tenth of the screen
        /// width; for example, 108 on a 1080-wide screen.
        /// </summary>
        float xoffectMin;
        float xStartPos;
        float xEndPos;

        public BrateRelItem currentItem;

        /// <summary>
        /// Timestamp from Utils.GetTimeStamp taken at the press and compared on release, so slow
        /// drags are not treated as swipes.
        /// </summary>
        long timer;

        void Start()
        {
            xoffectMin = Screen.width / 10f;
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Show(object args, System.Action<object> action)
        {
            base.gameObject.SetActive(true);
            // Matches the 60 degree angle that MoveCameraToFrontView uses to compute its distance.
            Camera.main.fieldOfView = 60;
            BrateRelItem current = args as BrateRelItem;
            // Passing the item that is already shown only reactivates the page; Hide resets
            // currentItem to null, so the same item is rebuilt on the next Show.
            if (currentItem != current)
            {
                currentItem = current;
                GetAllPanelInCurrentSpace();
                // The index comes from BrateRelPage's item list; if the item is not in that list,
                // it is -1 until ChangeFrontView clamps it.
                curFaceIndex = itmes.IndexOf(current);
                GameManager.Instance.SwitchCameraStates(false);
                GameManager.Instance.SwitchJoyCameraState(false);
                PageManager.Instance.LoadPage("TopUITipPage", current.model);
                
                MoveCameraToFrontView(current);
                FrontShowTriggerHud();

                GameManager.Instance.isFrontViewActive = true;
            }
        }

        private void MoveCameraToFrontView(BrateRelItem item)
        {
            var box =  item.GetComponentInParent<SubPartView>().GetComponent<BoxCollider>();

            var maxScale = Mathf.Max(box.size.x, box.size.y);

            // Distance at which the larger box side fills a 60 degree view: half the side divided
            // by tan 30°. For example, a side of 2 gives 1 / 0.577 ≈ 1.73 units.
            float distance = maxScale * 0.5f / Mathf.Tan(60f / 2 * Mathf.Deg2Rad);

            // Steps out along the box's forward axis, so the camera ends up in front of the side
            // the box faces.
            Vector3 cameraPos = box.transform.position + box.transform.forward.normalized * distance;
            // LookAt runs in the move's callback, after MoveTo has placed the rig.
            GameManager.Instance.cameraRig.MoveTo(cameraPos, false,
                p => { GameManager.Instance.cameraRig.LookAt(item.transform.position, false); });
        }


        public override void Hide()
        {
            long curSpaceType = SpaceManager.Instance.GetSpaceType(GameManager.Instance.currentSpaceId);
            string name = ExhibitionHallTool.GetSpaceTypeNameById(curSpaceType);
            if (curSpaceType != ExhibitionHallTool.GetSpaceTypeIdByName("分类"))
            {
                GameManager.Instance.SwitchCameraStates(true);
                GameManager.Instance.SwitchJoyCameraState(true);
            }

            WebGLSiteHelper.Instance.SwitchPageByCurSpaceType(GameManager.Instance.currentSpaceId);
            
            GameManager.Instance.LoadCameraTransInfo(null);
            ClearCloneFrontHud();
            PageManager.Instance.UnLoadPage("TopUITipPage");
            currentItem = null;
            GameManager.Instance.isFrontViewActive = false;

            base.gameObject.SetActive(false);


            // Runs after the page is deactivated and clears the marker that ChangeFrontView placed
            // on BrateRelPage.
            PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName).ClearHUD();
        }

         public void GetAllPanelInCurrentSpace()
        {
            itmes =
                PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName).items;
        }

         public void FrontShowTriggerHud()
         {
             // Only trigger slots whose parent id is the current item's model id are handed to
             // CommodityBtnShowPage.
             List<TriggerSlotController> triggerSlots = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(currentItem.model.id);

             PageManager.Instance.GetPage<CommodityBtnShowPage>("CommodityBtnShowPage").ShowFrontViewHud(triggerSlots);
         }

         public void ClearCloneFrontHud()
         {
             PageManager.Instance.GetPage<CommodityBtnShowPage>("CommodityBtnShowPage").HideFrontViewHud();
         }

         
        public void ChangeFrontView()
        {
            // Keeps the index within the list ends: stepping back from 0 gives -1, which is
            // clamped to 0, so the first item is shown again. Expects the list to hold at least
            // one item.
            curFaceIndex = Mathf.Clamp(curFaceIndex, 0, itmes.Count - 1);
            currentItem = itmes[curFaceIndex];
            MoveCameraToFrontView(currentItem);
            FrontShowTriggerHud();

            BrateRelPage jp = PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName);

            // Marker for BrateRelPage with size 3 and red colour at the new item's position; it is
            // applied only if that page is found.
            ElementHUDData ed = new ElementHUDData();
            ed.myElementId = currentItem.model.elementId;
            ed.iconSize = 3;
            ed.iconColor = Color.red;
            ed.viewPosition = currentItem.transform.position;


            jp?.ChangeHUDPos(ed);
            
            PageManager.Instance.LoadPage<TopUITipPage>("TopUITipPage", currentItem.model);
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


        /// <summary>
        /// Reads mouse button events only while exactly one touch is down; a press starts a swipe
        /// and a release ends it.
        /// </summary>
        public void Update()
        {
            if (Input.touchCount == 1)
            {
                if (isPause) return;
                if (Input.GetMouseButtonDown(0))
                {
                    xStartPos = Input.mousePosition.x;
                    timer = Convert.ToInt64(Utils.GetTimeStamp());
                }

                if (Input.GetMouseButtonUp(0))
                {
                    // A release more than 800 timestamp units after the press is not a swipe.
                    if (Convert.ToInt64(Utils.GetTimeStamp()) - timer > 800)
                    {
                        return;
                    }

                    xEndPos = Input.mousePosition.x;
                    float xpos = xEndPos - xStartPos;
                    // Example on a 1080-pixel-wide screen: a 200-pixel move to the right goes to
                    // the previous item, a 150-pixel move to the left goes to the next one, and
                    // moves of up to 108 pixels do nothing.
                    if (Mathf.Abs(xpos) <= xoffectMin)
                    {
                        return;
                    }

                    if (xpos > 0)
                    {
                        OnPreSlotBtnClicked();
                    }
                    else
                    {
                        OnNextSlotBtnClicked();
                    }
                }
            }
        }
    }
}
