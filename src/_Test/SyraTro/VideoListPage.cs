/*
 * Lets the user pick a video from a list grouped by type. Show resets state and requests the type
 * list. Type buttons are rebuilt from pooled items, and the first one is clicked in code, which
 * loads page 1 of that type with 21 records per page. The load-more button appends later pages to
 * the same list, and cacheList holds every record loaded so far so HasMoreData can compare its
 * count with the server total. Confirm passes the selected row's VideoBackVO to the Show callback
 * and hides the page.
 */
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VideoListPage : BasePage
    {
        public static readonly string PageName = "VideoListPage";

        public Button closeBtn;
        public Button confirmBtn;
        public Button nextBtn;
        public RectTransform videoListContent;
        public RectTransform typeListContent;

        private int currentPage = 1;
        /// <summary>
        /// Rows currently shown across all loaded pages; they return to the pool on Hide and on a
        /// type change.
        /// </summary>
        private List<VideoListItem> itemList = new List<VideoListItem>();
        private List<VideoListPageTypeItem> typeItemList = new List<VideoListPageTypeItem>();
        /// <summary>
        /// Every record loaded for the current type; its count against videoListBackVO.total
        /// decides whether more pages exist.
        /// </summary>
        private List<VideoBackVO> cacheList = new List<VideoBackVO>();
        private Action<object> onSelectAction;
        private VideoListItem curSelectItem;

        /// <summary>
        /// Last page reply; only its total is read.
        /// </summary>
        private VideoListBackVO videoListBackVO;

        private VideoTypeBackVO curVideoType;


        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
            confirmBtn.onClick.AddListener(OnConfirmBtn);
            nextBtn.onClick.AddListener(OnNextBtn);
        }

        public override void Hide()
        {
            foreach (var item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();
            cacheList.Clear();
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            curSelectItem = null;
            onSelectAction = action;
            currentPage = 1;
            ShowType();
        }

        private void ShowType()
        {
            NetApiFactory.GetFactor<VideoListNetApi>().GetTypeList((videoListBckVo) =>
            {
                // Returns the old type buttons to the pool before building new ones, so repeated
                // Show calls do not stack buttons.
                foreach (var item in typeItemList)
                {
                    item.UnLoadItem();
                }
                typeItemList.Clear();
                foreach (var videoType in videoListBckVo.records)
                {
                    var typeItem = MonoSingleton<PoolManager>.Instance.LoadItem<VideoListPageTypeItem>(VideoListPageTypeItem.ItemName);
                    typeItem.transform.SetParent(typeListContent);
                    typeItem.transform.localScale = Vector3.one;
                    typeItem.Init(videoType, OnTypeBtn);
                    typeItem.SetParent(videoListContent);
                    typeItemList.Add(typeItem);
                }

                // Selects the first type by simulating a click with null event data; with no
                // types, the video list stays empty.
                if (typeItemList.Count > 0)
                {
                    typeItemList[0].OnPointerClick(null);
                }
            });
        }

        private void OnTypeBtn(object data)
        {
            foreach (var item in itemList)
            {
                item.UnLoad();
            }
            itemList.Clear();
            cacheList.Clear();
            curVideoType = data as VideoTypeBackVO;
            curSelectItem = null;
            currentPage = 1;
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<VideoListNetApi>().GetList(currentPage, 21, curVideoType.id, (backVo) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                videoListBackVO = backVo;
                cacheList.AddRange(backVo.records);
                // Rows are built from a copy of only this page's records, while cacheList keeps
                // the running set.
                List<VideoBackVO> list = new List<VideoBackVO>();
                list.AddRange(backVo.records);
                InitScrollView(list);
                HasMoreData();
            });
        }

        private void InitScrollView(List<VideoBackVO> list)
        {
            foreach (var item in list)
            {
                var itemSlot = MonoSingleton<PoolManager>.Instance.LoadItem<VideoListItem>(VideoListItem.itemName);
                itemSlot.Init(this, item);
                itemList.Add(itemSlot);
                itemSlot.transform.SetParent(videoListContent);
                itemSlot.transform.localPosition = Vector3.zero;
                itemSlot.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// 判断是否有更多数据
        /// </summary>
        /// <returns></returns>
        private bool HasMoreData()
        {
            // Re-enables the button before checking, so switching to a type with more data enables
            // it again. For example, with a total of 50: after 21 or 42 are loaded it returns
            // true; after 50 it disables the button and returns false.
            nextBtn.interactable = true;
            nextBtn.GetComponentInChildren<Text>().text = "加载更多";
            if (videoListBackVO != null)
            {
                if (videoListBackVO.total == cacheList.Count)
                {
                    nextBtn.interactable = false;
                    nextBtn.GetComponentInChildren<Text>().text = "没有更多了！";
                    return false;
                }
            }
            return true;
        }

        #region Handler
        /// <summary>
        /// Deselects all other rows; the clicked row then shows its own highlight.
        /// </summary>
        internal void OnItemSelected(VideoListItem videoItem)
        {
            curSelectItem = videoItem;

            foreach (var item in itemList)
            {
                if (item != videoItem)
                {
                    item.UnSelect();
                }
            }
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        private void OnConfirmBtn()
        {
            if (curSelectItem == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择一个视频文件");
                return;
            }
            // Hands over the record rather than the row, since Hide returns the rows to the pool.
            onSelectAction?.Invoke(curSelectItem.backVo);
            Hide();
        }

        private void OnNextBtn()
        {
            PageManager.Instance.LoadPage(UIMaskPage.PageName);

            // Shows the mask and moves to the next page; the reply in LoadMore unloads the mask.
            currentPage++;
            LoadMore();
        }

        private void LoadMore()
        {
            if (!HasMoreData())
            {
                return;
            }
            // Appends the next page of the same type; existing rows stay in place.
            NetApiFactory.GetFactor<VideoListNetApi>().GetList(currentPage, 21, curVideoType.id, (backVo) =>
           {
               PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
               videoListBackVO = backVo;
               cacheList.AddRange(backVo.records);
               List<VideoBackVO> list = new List<VideoBackVO>();
               list.AddRange(backVo.records);
               InitScrollView(list);
               HasMoreData();
           });
        }

        #endregion
    }
}
