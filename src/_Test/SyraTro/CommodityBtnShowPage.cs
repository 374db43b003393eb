/*
 * Manages the commodity HUD icons of a page. It keeps two lists of pooled CommodityHudItem
 * instances and one pointer icon. Show, given a space id, clears both lists and creates an icon
 * for each trigger in that space whose isIconDisplay is 1. The ShowFrontViewHud overloads add
 * icons to the front-view list, and HideFrontViewHud unloads them. Hide unloads both lists before
 * deactivating the page. The pointer icon is created either by CreateTempHUD, which also tracks it
 * in the front-view list, or by ShowCurrentHud, which tracks it in no list.
 */
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityBtnShowPage : BasePage
    {
        public const string PageName = "CommodityBtnShowPage";
        /// <summary>
        /// Holds at most one hover icon at a time. It is separate from commodityHudList.
        /// </summary>
        private CommodityHudItem currentPointerHud;

        /// <summary>
        /// 隐藏页面时销毁商品HUD，清空list数组
        /// </summary>
        public override void Hide()
        {
            // The icons are released before the page is deactivated, so none stays parented to an
            // inactive page.
            ClearCommodityHud();
            HideFrontViewHud();
            this.gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            // A null argument does nothing. A non-null one must be a boxed long, otherwise the
            // cast throws InvalidCastException.
            if (args != null)
            {
                long spaceId = (long)args;
                this.gameObject.SetActive(true);
                InitCommoditySprite(spaceId);
            }
        }
        /// <summary>
        /// 每个元素显示对应的仿真按钮
        /// </summary>
        private List<CommodityHudItem> commodityHudList = new List<CommodityHudItem>();
        private List<CommodityHudItem> commodityFrontHudItemList = new List<CommodityHudItem>();

        /// <summary>
        /// bim->world->camera->gui
        /// </summary>
        /// <param name="model"></param>
        /// <param name="viewPos"></param>
        public void CreateTempHUD(TriggerModel model, Vector3 viewPos)
        {
            // This icon is also added to the front-view list, so HideFrontViewHud unloads it too
            // and clears currentPointerHud.
            currentPointerHud = MonoSingleton<PoolManager>.Instance.LoadItem<CommodityHudItem>(CommodityHudItem.PrefabName);
            currentPointerHud.Init(model, this, viewPos);
            commodityFrontHudItemList.Add(currentPointerHud);
        }

        /// <summary>
        /// Releases the pointer icon and forgets it. A CreateTempHUD icon also stays listed in
        /// commodityFrontHudItemList until HideFrontViewHud clears that list.
        /// </summary>
        public void DelTempHUD()
        {
            if (currentPointerHud != null)
            {
                currentPointerHud.Unload();
            }
            currentPointerHud = null;
        }
        /// <summary>
        /// Keeps the pointer icon in step with the hovered model. A null model removes the icon.
        /// While the front view is active, nothing new is created.
        /// </summary>
        public void ShowCurrentHud(TriggerModel model)
        {
            if(model == null)
            {
                if(currentPointerHud != null)
                {
                    currentPointerHud.Unload();
                    currentPointerHud = null;
                }
                return;
            }
            if(GameManager.Instance.isFrontViewActive)
            {
                return;
            }
            // Only models with isIconDisplay 0 get a pointer icon, and only when none exists, so
            // repeated calls don't stack icons. An icon already made for another model is kept.
            if(model.isIconDisplay == 0 && currentPointerHud == null)
            {
                currentPointerHud = MonoSingleton<PoolManager>.Instance.LoadItem<CommodityHudItem>(CommodityHudItem.PrefabName);
                currentPointerHud.Init(model, this);
            }
        }

        private void InitCommoditySprite(long spaceId)
        {
            #region 清除场景HUD
            // Clearing first means that calling Show again for the same space replaces the icons
            // instead of duplicating them.
            ClearCommodityHud();
            HideFrontViewHud();
            #endregion
            List<TriggerSlotController> triggerCtrl = SlotManager.Instance.GetSlotControllers<TriggerSlotController>(spaceId);
            foreach (TriggerSlotController item in triggerCtrl)
            {
                // Triggers with isIconDisplay 1 get a permanent icon here. Those with 0 are left
                // to the front-view and pointer paths.
                if (item.GetModel<TriggerModel>().isIconDisplay == 1)
                {
                    CommodityHudItem itemView = MonoSingleton<PoolManager>.Instance.LoadItem<CommodityHudItem>(CommodityHudItem.PrefabName);
                    commodityHudList.Add(itemView);
                    itemView.Init(item.GetModel<TriggerModel>(), this);
                }
            }
        }
        /// <summary>
        /// HUD按钮实体销毁
        /// </summary>
        private void ClearCommodityHud()
        {
            for (int i = 0; i < commodityHudList.Count; i++)
            {
                commodityHudList[i].Unload();
            }
            commodityHudList.Clear();
        }
        /// <summary>
        /// 显示主视角TRIGGER
        /// </summary>
        /// <param name="triggerCtrls"></param>
        internal void ShowFrontViewHud(List<TriggerSlotController> triggerCtrls)
        {
            // Only triggers with isIconDisplay 0 are shown, the complement of the permanent icons
            // made in InitCommoditySprite.
            foreach (var item in triggerCtrls)
            {
                if (item.GetModel<TriggerModel>().isIconDisplay == 0)
                {
                    CommodityHudItem itemView = MonoSingleton<PoolManager>.Instance.LoadItem<CommodityHudItem>(CommodityHudItem.PrefabName);
                    commodityFrontHudItemList.Add(itemView);
                    itemView.Init(item.GetModel<TriggerModel>(), this);
                }
            }
        }

        /// <summary>
        /// Unlike the controller overload, this one adds an icon for every model given, with no
        /// isIconDisplay filter.
        /// </summary>
        public void ShowFrontViewHud(List<TriggerModel> modelList)
        {
            foreach (var item in modelList)
            {
                CommodityHudItem itemView = MonoSingleton<PoolManager>.Instance.LoadItem<CommodityHudItem>(CommodityHudItem.PrefabName);
                commodityFrontHudItemList.Add(itemView);
                itemView.Init(item, this);
            }
        }

        /// <summary>
        /// 隐藏主视角TRIGGER
        /// </summary>
        internal void HideFrontViewHud()
        {
            for (int i = 0; i < commodityFrontHudItemList.Count; i++)
            {
                commodityFrontHudItemList[i].Unload();
            }
            // A pointer icon made by ShowCurrentHud is not in this list, so it survives here and
            // is neither unloaded nor cleared.
            if (commodityFrontHudItemList.Contains(currentPointerHud))
            {
                currentPointerHud = null;
            }
            commodityFrontHudItemList.Clear();
        }
    }
}
