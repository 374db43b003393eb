/*
 * Pages through the images that HideImageNetApi returns for the current exhibition hall, and
 * passes the id of the chosen image to the caller. Nothing is cached: each page change requests
 * one page of 14 records and takes the page count from the reply. Items report clicks through
 * OnImageItemSelect, and confirm sends the selected record's id to the callback stored by Show.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 隐藏墙图片库
    /// </summary>
    public class HideImgBackPage : BasePage
    {
        public static string PageName = "HideImgBackPage";

        private const int IMAGE_NUMBER_PER_PAGE = 14;
        private const string IMAGE_ITEM_PREFAB_NAME = "Items/HideImgBackItem";

        public ToggleGroup toggleGroup;
        public Button refreshBtn;
        public Button closeBtn;
        public Button prevPageBtn;
        public Button nextPageBtn;
        public Button confirmBtn;
        public Text pageInfoText;
        public Transform imgRootObj;

        /// <summary>
        /// Page number sent to the server.
        /// </summary>
        private int curPage;
        /// <summary>
        /// Total pages reported by the last server reply.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// 当前选择的图片背景项
        /// </summary>
        private HideImageBackVO curSelectImgBackVO;

        private Action<object> comfirmAction;

        private void Start()
        {
            refreshBtn.onClick.AddListener(OnRefreshBtnClick);
            closeBtn.onClick.AddListener(OnClose);
            prevPageBtn.onClick.AddListener(OnPrevBtnClick);
            nextPageBtn.onClick.AddListener(OnNextBtnClick);
            confirmBtn.onClick.AddListener(OnConfirmBtnClick);
            curPage = 1;
        }

        #region 事件回调
        private void OnRefreshBtnClick()
        {

        }
        private void OnClose()
        {
            Hide();
        }
        private void OnPrevBtnClick()
        {
            if (curPage > 0)
            {
                curPage--;
            }
            // The buttons are first updated with the old pageCount, then again when the reply
            // arrives.
            UpdatePageBtnState();
            LoadAndShowPageImage(curPage);
        }
        private void OnNextBtnClick()
        {
            if (curPage < pageCount)
            {
                curPage++;
            }
            UpdatePageBtnState();
            LoadAndShowPageImage(curPage);
        }
        private void OnConfirmBtnClick()
        {
            // Does nothing if no image was picked, since curSelectImgBackVO is only set by an item
            // click.
            if (curSelectImgBackVO == null)
            {
                return;
            }
            comfirmAction.Invoke(curSelectImgBackVO.id);
            Hide();
        }
        #endregion

        /// <summary>
        /// 更新翻页按钮的状态
        /// </summary>
        private void UpdatePageBtnState()
        {
            // These checks treat pages as one-based, matching Show and Start.
            prevPageBtn.interactable = curPage > 1;
            // Example: with pages = 3 and curPage = 3, next is disabled and the label reads 3/3.
            nextPageBtn.interactable = curPage < pageCount;
            pageInfoText.text = $"{curPage}/{pageCount}";
        }
        /// <summary>
        /// 添加单个图片项
        /// </summary>
        private void AddImageItem(HideImageBackVO vo)
        {
            var item = PoolManager.Instance.LoadItem<HideImgBackItem>(IMAGE_ITEM_PREFAB_NAME);
            // Assigning parent directly keeps the item's world position, unlike SetParent with
            // false.
            item.transform.parent = imgRootObj;
            item.Init(vo, this);
        }
        /// <summary>
        /// 加载并显示一页图像
        /// </summary>
        private void LoadAndShowPageImage(int pageIdx)
        {
            // The reply arrives in a callback, so pageCount and the items change only then. The
            // previous page's items stay visible until it arrives.
            NetApiFactory.GetFactor<HideImageNetApi>().GetImageInfoList(GameManager.Instance.currentExhibitionHall.id, pageIdx, IMAGE_NUMBER_PER_PAGE, (HideImageListBackVO listBackVO) =>
              {
                  pageCount = listBackVO.pages;
                  UpdatePageBtnState();
                  // Old items are returned to the pool only after the reply, just before the new
                  // records are added.
                  UnloadImages();
                  foreach (var record in listBackVO.records)
                  {
                      AddImageItem(record);
                  }
              });
        }

        /// <summary>
        /// 清除图片
        /// </summary>
        private void UnloadImages()
        {
            var items = imgRootObj.GetComponentsInChildren<HideImgBackItem>();
            foreach (var item in items)
            {
                item.Clear();
                PoolManager.Instance.UnLoadItem(item.gameObject, true);
            }
        }

        public override void Show(object args, Action<object> action)
        {
            // Each Show starts again from page 1 and reloads from the server.
            curPage = 1;
            gameObject.SetActive(true);
            comfirmAction = action;
            LoadAndShowPageImage(curPage);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            comfirmAction = null;
            // The selected record is kept across Hide; only the callback and the items are
            // cleared.
            UnloadImages();
        }

        /// <summary>
        /// 图片静态项点击后保存当前选择的项
        /// </summary>
        public void OnImageItemSelect(HideImageBackVO item)
        {
            // Stores the whole record; only its id is read, on confirm.
            curSelectImgBackVO = item;
        }
    }
}
