/*
 * Turns pointer notifications from selectable hall objects into selection changes and right-click
 * menus. Awake stores the instance and subscribes to click and double-click events; pointer id -1
 * (left button) selects a single object, and -2 (right button) opens the menu that matches the
 * sender's type. Update clears the selection on Escape and on left clicks that hit non-slot
 * geometry. It also records whether the mouse moved while the right button was held, so that a
 * drag does not open a menu. DeselectAll unselects every selected slot and broadcasts
 * DESELECT_ALL.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _Test.SyraTro
{
    public class SelectObjectManager : MonoBehaviour
    {
        /// <summary>
        /// Notification name sent by DeselectAll with a null payload.
        /// </summary>
        public static string DESELECT_ALL = "deselectAll";

        Ray ray;
        RaycastHit hitInfo;

        /// <summary>
        /// Set in Awake, so the most recently awakened manager is the one reachable here.
        /// </summary>
        public static SelectObjectManager Instance;

        Vector3 lastMousePos;
        /// <summary>
        /// Reset when the right button is pressed and set once the mouse moves while it is held;
        /// RightClick reads it.
        /// </summary>
        bool isDrag;

        void Awake()
        {
            Instance = this;

            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_CLICK_EVENT, OnClick);
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOUBLE_CLICK_EVENT, OnDoubleClick);
        }

        /// <summary>
        /// 当显示时，设置物体可选
        /// 当隐藏时，设置物体不可选
        /// </summary>
        /// <param name="value"></param>
        public void SetActive(bool value)
        {
            // Turning the object off stops Update and makes the click handlers return early; the
            // selection is cleared either way.
            gameObject.SetActive(value);
            DeselectAll();
        }

        private void OnClick(object obj)
        {
            // Unity's overloaded == reports a destroyed component as null, so notifications
            // reaching a destroyed or inactive manager are ignored.
            if (this == null || !isActiveAndEnabled)
                return;

            PointerEvent pe = obj as PointerEvent;
            // Unity uses -1 for the left mouse button and -2 for the right; other pointer ids are
            // ignored.
            if (pe.data.pointerId == -1)
            {
                SingleSelect(pe);
            }
            else if (pe.data.pointerId == -2)
                RightClick(pe);
        }

        private void OnDoubleClick(object obj)
        {
            if (this == null || !isActiveAndEnabled)
                return;

            PointerEvent pe = obj as PointerEvent;
            // Double-clicking an image selects its parent slot, found by parentId, and does
            // nothing if that slot is already selected.
            if (pe.sender is SelectImageAbility)
            {
                ASlotControllerBase controller = SlotManager.Instance.GetSlotController((pe.sender as SelectImageAbility).model.parentId);
                if (controller.view.selectAbility.isSelected)
                    return;

                DeselectAll();
                controller.view.selectAbility.Selected(true);
            }
        }

        private void Update()
        {
            // GetKey is true on every frame the key is held, so the deselect repeats while Escape
            // stays down.
            if (Input.GetKey(KeyCode.Escape))
            { 
                DeselectAll();
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Clicks over UI leave the selection alone.
                if (ExhibitionHallTool.IsClickUI())
                    return;

                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hitInfo))
                {
                    // Only a hit on an object with no SlotViewBase in its parents clears the
                    // selection; a click that hits no collider keeps it.
                    if (hitInfo.transform.GetComponentInParent<SlotViewBase>() == null)
                    {
                        DeselectAll();
                    }
                }
            }

            #region 优化右键菜单偶尔无法弹出的问题

            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                lastMousePos = Input.mousePosition;
                isDrag = false;
            }

            if (Input.GetKey(KeyCode.Mouse1))
            {
                if (!isDrag)
                {
                    // Any change in the mouse position, even one pixel, counts as a drag until the
                    // right button is pressed again.
                    if (lastMousePos != Input.mousePosition)
                    {
                        isDrag = true;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// 右键菜单弹出时，可能会选中物体，取消右键弹出是需要取消之前的选中物体，需要正确的判断正确的菜单显示
        /// </summary>
        /// <param name="pe"></param>
        public void RightClick(PointerEvent pe)
        {
            #region 优化右键菜单偶尔无法弹出的问题

            // 当拖动地图后触发右键事件，这个时候不触发右键菜单
            if (isDrag)
            {
                // A right click that ends a drag opens no menu.
                return;
            }

            #endregion

            // Most sender types open their menu only when the sender is already selected. An
            // unselected image opens the slot menu if its parent slot is selected, and a selected
            // image opens the image menu.
            if (pe.sender is SelectImageSlotAbility)
            {
                if (!pe.sender.isSelected)
                    return;

                PageManager.Instance.LoadPage(RightEditSlotPage.PageName, (pe.sender as SelectImageSlotAbility).model.isLock);
            }
            else if (pe.sender is SelectImageAbility)
            {
                if (!pe.sender.isSelected)
                {
                    if (!SlotManager.Instance.GetSlotController((pe.sender as SelectImageAbility).model.parentId).view.selectAbility.isSelected)
                        return;

                    PageManager.Instance.LoadPage(RightEditSlotPage.PageName,
                        (pe.sender as SelectImageAbility).model.isLock);
                }
                else
                {
                    PageManager.Instance.LoadPage(RightEditImgPage.PageName,
                        (pe.sender as SelectImageAbility).model.isLock);
                }
                    
            }
            else if (pe.sender is SelectTextSlotAbility)
            {
                if (!pe.sender.isSelected)
                    return;

                PageManager.Instance.LoadPage(RightEditTextPage.PageName,
                    (pe.sender as SelectTextSlotAbility).model);
            }
            else if (pe.sender is SelectCommodityAbility)
            {
                if (!pe.sender.isSelected)
                    return;

                PageManager.Instance.LoadPage(RightEditTriggerPage.PageName,
                    (pe.sender as SelectCommodityAbility).model);
            }
            else if (pe.sender is SelectVideoSlotAbility)
            {
                if (!pe.sender.isSelected)
                    return;

                PageManager.Instance.LoadPage(RightEditVideoPage.PageName,
                    (pe.sender as SelectVideoSlotAbility).model);
            }
            else if (pe.sender is SelectWallBoardAbility)
            {
                if (!pe.sender.isSelected)
                    return;

                // Wallboard menus are blocked while the wallboard edit page is open; otherwise
                // they receive the world hit point and normal of the press raycast.
                EditWallBoardPage wallboardpage = PageManager.Instance.GetPage<EditWallBoardPage>(EditWallBoardPage.PageName);
                if (wallboardpage != null && wallboardpage.gameObject.activeSelf)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "正处于墙板编辑模式，不可操作");
                    return;
                }

                var arg = new RightEditWallBoardPage.RightEditWallBoardPageArgs();
                arg.model = (pe.sender as SelectWallBoardAbility).model;

                arg.hitNormal = pe.data.pointerPressRaycast.worldNormal;
                arg.hitPoint = pe.data.pointerPressRaycast.worldPosition;

                PageManager.Instance.LoadPage(RightEditWallBoardPage.PageName, arg);
            }
            else if (pe.sender is SelectSubPartSlotAbility)
            {
                if (isDrag)
                {
                    return;
                }

                // Sub-parts open the mesh menu only when their names start with one of these four
                // prefixes; any other name opens nothing.
                if (pe.sender.name.StartsWith(ExhibitionHallConst.FL_) ||
                    pe.sender.name.StartsWith(ExhibitionHallConst.W_) ||
                    pe.sender.name.StartsWith(ExhibitionHallConst.M_) ||
                    pe.sender.name.StartsWith(ExhibitionHallConst.CE_))
                {
                    PageManager.Instance.LoadPage(RightEditMeshPage.PageName, pe.sender);
                }
            }
        }

        /// <summary>
        /// 单选
        /// </summary>
        /// <param name="pe"></param>
        private void SingleSelect(PointerEvent pe)
        {
            // Clicking an object that is already selected changes nothing; otherwise everything is
            // cleared first, so that one object stays selected.
            if (pe.sender.isSelected) 
                return;

            DeselectAll();
            pe.sender.Selected(true);
        }

        /// <summary>
        /// 取消选择所有物体
        /// </summary>
        public void DeselectAll()
        {
            // Each selected slot is unselected through its view's select ability, and then
            // listeners are told, even when nothing was selected.
            List<ASlotControllerBase> controllers = SlotManager.Instance.GetSelectedSlots<ASlotControllerBase>();

            for (int i = 0; i < controllers.Count; i++)
            {
                controllers[i].view.selectAbility.Selected(false);
            }
            
            NotificationCenter.Instance.SendNotification(DESELECT_ALL, null);
        }
    }
}
