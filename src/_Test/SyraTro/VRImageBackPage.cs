/*
 * Paged picker for saved 360 panorama images of the current exhibition hall. Each page is
 * requested from the panorama API with two items per page, and the reply fills the list with
 * pooled VR360ImageItem objects after the previous ones are unloaded. Items call OnItemSelect to
 * become the single selection, and confirm passes the selected item's data to the callback given
 * to Show before hiding.
 */
using FENVALIX;
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VRImageBackPage : BasePage
    {
        public static string PageName = "VRImageBackPage";

        public Text pageText;
        public Button nextBtn;
        public Button preBtn;
        public Button confirmBtn;
        public Button closeBtn;
        private Transform itemParent;

        /// <summary>
        /// One-based page number sent to the server; limit is the number of records per page.
        /// </summary>
        int currentPage = 1;
        private int limit = 2;

        private VR360ListBackVO listInfo;
        private List<VR360ImageItem> itemList = new List<VR360ImageItem>();

        VR360ImageItem currentSelect;
        Action<PanoramaBackVO> action;

        private void Awake()
        {
            nextBtn.onClick.AddListener(OnNextBtn);
            preBtn.onClick.AddListener(OnPreBtn);
            closeBtn.onClick.AddListener(OnCloseBtn);
            confirmBtn.onClick.AddListener(OnComfirmBtn);
            itemParent = transform.Find("ComponentRoot");
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            ShowImageList();
            this.action = action;
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Unselects every item before selecting the new one, so at most one item is selected.
        /// </summary>
        public void OnItemSelect(VR360ImageItem selectItem)
        {
            foreach (var item in itemList)
            {
                item.UnSelect();
            }

            selectItem.Select();
            currentSelect = selectItem;
        }

        /// <summary>
        /// With nothing selected, confirm does nothing and the page stays open.
        /// </summary>
        private void OnComfirmBtn()
        {
            if (currentSelect == null)
            {
                return;
            }

            action?.Invoke(currentSelect.Data);
            Hide();
        }

        /// <summary>
        /// Old items go back to the pool and the selection is cleared before the request, so a
        /// confirm while the reply is pending does nothing.
        /// </summary>
        private void ShowImageList()
        {
            foreach (var item in itemList)
            {
                item.UnLoad();
            }

            itemList.Clear();
            currentSelect = null;

            // The callback also updates the page label from the total page count, for example
            // "2/5".
            NetApiFactory.GetFactor<PanoramaNetApi>().GetItemList(GameManager.Instance.currentExhibitionHall.id, limit, currentPage, (backVoList) =>
            {
                listInfo = backVoList;
                pageText.text = $"{currentPage}/{listInfo.pages}";
                foreach (var item in listInfo.records)
                {
                    var itemObj = PoolManager.Instance.LoadItem<VR360ImageItem>(VR360ImageItem.PrefabName);
                    itemObj.Init(this, item);
                    itemObj.transform.localScale = Vector3.one;
                    itemObj.transform.SetParent(itemParent, false);
                    itemList.Add(itemObj);
                }
            });
        }

        /// <summary>
        /// Needs a reply first for the page count. With 3 pages, a press on page 3 moves to 4, is
        /// clamped back to 3, shows a tip and does not reload.
        /// </summary>
        private void OnNextBtn()
        {
            if (listInfo == null)
            {
                return;
            }

            currentPage++;

            if (currentPage > listInfo.pages)
            {
                currentPage = listInfo.pages;
                PageManager.Instance.LoadPage(TipPage.PageName, "已经到最后一页了", null);
                return;
            }

            ShowImageList();
        }


        /// <summary>
        /// Below page 1 it clamps back to 1 and shows a tip instead of reloading.
        /// </summary>
        private void OnPreBtn()
        {
            currentPage--;

            if (currentPage < 1)
            {
                currentPage = 1;
                PageManager.Instance.LoadPage(TipPage.PageName, "已经到第一页了", null);
                return;
            }

            ShowImageList();
        }

        private void OnCloseBtn()
        {
            Hide();
        }
    }
}
