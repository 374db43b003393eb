/*
 * Shows a right-click menu for a wall board at the mouse position. It keeps the board model
 * together with the world-space hit point and normal of the click that opened it. Users can edit
 * the board, delete it when nothing is attached to it, or add an image slot at the clicked point.
 * Hide clears the arguments, so each Show must supply fresh ones.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class RightEditWallBoardPage : BasePage
    {
        public static string PageName = "RightEditWallBoardPage";
        
        public Button editWallBoardBtn;
        public Button deleteWallBoardBtn;
        public Button addImgSlotBtn;

        /// <summary>
        /// Passed to Show. hitPoint and hitNormal are world-space values and are used only when
        /// adding an image slot.
        /// </summary>
        public class RightEditWallBoardPageArgs
        {
            public WallBoardModel model;
            public Vector3 hitPoint;
            public Vector3 hitNormal;
        }

        RightEditWallBoardPageArgs curArg;
        void Start()
        {
            editWallBoardBtn.onClick.AddListener(OnEditWallBoard);
            deleteWallBoardBtn.onClick.AddListener(OnDeleteWallBoard);
            addImgSlotBtn.onClick.AddListener(OnAddImageSlot);
        }
        
        public override void Hide()
        {
            this.gameObject.SetActive(false);
            curArg = null;
        }

        public override void Show(object args, Action<object> action)
        {
            // Arguments of any other type show a tip and leave the page hidden.
            curArg = args as RightEditWallBoardPageArgs;
            if (curArg == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "选择物体非墙板");
                return;
            }
            this.gameObject.SetActive(true);
            this.transform.position = Input.mousePosition;
        }
        
        /// <summary>
        /// Uses Update rather than LateUpdate, with the same dismissal rule: a left click with no
        /// selected UI object closes the menu.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject == null)
            {
                Hide();
            }
        }
        
        private void OnEditWallBoard()
        {
            PageManager.Instance.LoadPage(EditWallBoardPage.PageName, curArg.model);
            Hide();
        }

        private void OnDeleteWallBoard()
        {
            var wallBoardId = curArg.model.id;
            // Deletion is refused while any slot has this board as its parent, and the menu stays
            // open.
            var children = SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(wallBoardId);
            if (children.Count > 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前墙板有子物体，不允许缩放");
                return;
            }
            SlotManager.Instance.DeleteSlot(wallBoardId);
            Hide();
        }

        /// <summary>
        /// Builds an image slot in the board's local space. The click point is moved 0.01 along the
        /// local normal so the slot sits just in front of the board. For example, local hit (0,1,0)
        /// with normal (0,0,1) gives (0,1,0.01). The slot faces along that normal and has size 1000
        /// on each axis. The board is its parent.
        /// </summary>
        private void OnAddImageSlot()
        {
            var view = curArg.model.controller.GetView<WallBoardView>();
            if (view == null) return;

            var wallComp = view.GetComponent<BoxCollider>();

            var wallNormal = view.transform.InverseTransformDirection(curArg.hitNormal);

            // The space id comes from the board's world position, not from the hit point.
            var planeId = SpaceManager.Instance.FindSpaceIdContainsPosition(view.transform.position);

            var hitPoint = view.transform.InverseTransformPoint(curArg.hitPoint) +
                           wallNormal * 0.01f;
            var rot = Quaternion.identity;
            var size = Vector3.one * 1000;

            rot.SetLookRotation(wallNormal);

            // A fresh id goes to the new slot model before SlotManager creates it.
            var id = ExhibitionHallTool.NewId();

            var WallsModle = view.controller.GetModel<WallBoardModel>();

            var model = new ImageSlotModel(id, planeId, hitPoint, size, rot, AttachType.wallBoard, WallsModle.id);
            model.direction = SlotDirection.Horizontal;
            SlotManager.Instance.CreateSlotByModel(model);
            Hide();
        }
    }
}
