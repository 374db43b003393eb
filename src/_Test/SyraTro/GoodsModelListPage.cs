/*
 * Shows the goods models returned by GoodsModelNetApi as pooled items, 14 per page, and passes the
 * chosen model code to the caller. Show stores the callback and fetches the whole list only if
 * none is cached. Paging then runs locally over the cached records. Items report clicks through
 * OnGoodsModelItemSelect, and confirm passes the last selected code to the callback before hiding.
 * Hide drops the cached list, so the next Show fetches it again.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 商品模型列表，用于选择模型
    /// </summary>
    public class GoodsModelListPage : BasePage
    {
        public static string PageName = "GoodsModelListPage";

        /// <summary>
        /// Number of items per page. pageCount is the record count divided by this, rounded up.
        /// </summary>
        private const int IMAGE_NUMBER_PER_PAGE = 14;
        private const string IMAGE_ITEM_PREFAB_NAME = "Items/GoodsModelPageItem";

        public ToggleGroup toggleGroup;
        public Button refreshBtn;
        public Button closeBtn;
        public Button prevPageBtn;
        public Button nextPageBtn;
        public Button confirmBtn;
        public Text pageInfoText;
        public Transform imgRootObj;

        /// <summary>
        /// 当前页从0起始编号
        /// </summary>
        private int curPage;
        /// <summary>
        /// Set after each fetch; it is 0 when the list is empty.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// 当前选择的模型编码
        /// </summary>
        private string curSelectModelCode;

        private Action<object> comfirmAction;
        private GoodsModelListBackVO goodsModelListVO;
        private void Start()
        {
            refreshBtn.onClick.AddListener(OnRefreshBtnClick);
            closeBtn.onClick.AddListener(OnClose);
            prevPageBtn.onClick.AddListener(OnPrevBtnClick);
            nextPageBtn.onClick.AddListener(OnNextBtnClick);
            confirmBtn.onClick.AddListener(OnConfirmBtnClick);
            curPage = 0;
        }

        #region 事件回调
        /// <summary>
        /// 服务器刷新列表
        /// </summary>
        private void OnRefreshBtnClick()
        {
            NetApiFactory.GetFactor<GoodsModelNetApi>().GetModelList((GoodsModelListBackVO modelListVO) =>
            {
                goodsModelListVO = modelListVO;
                // Refresh replaces the cached list and returns to the first page.
                curPage = 0;
                // Example: 30 records give CeilToInt(30 / 14f) = 3 pages. The float cast keeps the
                // fraction; integer division would give 2.
                pageCount = Mathf.CeilToInt(modelListVO.records.Length / (float)IMAGE_NUMBER_PER_PAGE);
                DisplayCurPageImages();
            });
        }
        private void OnClose()
        {
            Hide();
        }
        private void OnPrevBtnClick()
        {
            // The bounds checks keep curPage between 0 and pageCount - 1. At either end the same
            // page is simply drawn again.
            if (curPage > 0)
            {
                curPage--;
            }
            UpdatePageBtnState();
            DisplayCurPageImages();
        }
        private void OnNextBtnClick()
        {
            if (curPage < pageCount - 1)
            {
                curPage++;
            }
            UpdatePageBtnState();
            DisplayCurPageImages();
        }
        private void OnConfirmBtnClick()
        {
            comfirmAction.Invoke(curSelectModelCode);
            Hide();
        }
        #endregion
        /// <summary>
        /// 更新翻页按钮的状态
        /// </summary>
        private void UpdatePageBtnState()
        {
            // With an empty list pageCount is 0, the label reads 1/0, and both buttons are
            // disabled.
            prevPageBtn.interactable = curPage > 0;
            nextPageBtn.interactable = curPage < pageCount - 1;
            pageInfoText.text = $"{curPage + 1}/{pageCount}";
        }
        /// <summary>
        /// 添加单个图片项
        /// </summary>
        private void AddImageItem(GoodsModelBackVO vo)
        {
            var item = PoolManager.Instance.LoadItem<GoodsModelPageItem>(IMAGE_ITEM_PREFAB_NAME);
            // Passing false keeps the item's local position, rotation and scale instead of
            // preserving its world placement.
            item.transform.SetParent(imgRootObj, false);
            item.Init(vo.modelCode, vo.modelTbnailUrl, vo.assetUrl, this);
        }
        /// <summary>
        /// 加载并显示图像
        /// </summary>
        private void LoadAndShowItems()
        {
            // Fetches only when no list is cached. curPage keeps the value Show set.
            if (goodsModelListVO == null)
            {
                NetApiFactory.GetFactor<GoodsModelNetApi>().GetModelList((GoodsModelListBackVO modelListVO) =>
                {
                    goodsModelListVO = modelListVO;
                    pageCount = Mathf.CeilToInt(modelListVO.records.Length / (float)IMAGE_NUMBER_PER_PAGE);
                    DisplayCurPageImages();
                });
            }
            else
            {
                DisplayCurPageImages();
            }
        }

        private void DisplayCurPageImages()
        {
            // Old items go back to the pool before the new page's items are added.
            UnloadImages();
            UpdatePageBtnState();
            // Example: with 30 records on page 2 (zero-based), min(30 - 28, 14) = 2, so records 28
            // and 29 are shown. An empty list gives 0 and adds nothing.
            var countThisPage = Math.Min(goodsModelListVO.records.Length - curPage * IMAGE_NUMBER_PER_PAGE, IMAGE_NUMBER_PER_PAGE);
            for (int rcdIdx = curPage * IMAGE_NUMBER_PER_PAGE; rcdIdx < curPage * IMAGE_NUMBER_PER_PAGE + countThisPage; rcdIdx++)
            {
                AddImageItem(goodsModelListVO.records[rcdIdx]);
            }
        }

        /// <summary>
        /// 清除图片
        /// </summary>
        private void UnloadImages()
        {
            var items = imgRootObj.GetComponentsInChildren<GoodsModelPageItem>();
            foreach (var item in items)
            {
                item.Clear();
                PoolManager.Instance.UnLoadItem(item.gameObject, true);
            }
        }

        public override void Show(object args, Action<object> action)
        {
            curPage = 0;
            gameObject.SetActive(true);
            comfirmAction = action;
            LoadAndShowItems();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            comfirmAction = null;
            UnloadImages();
            // Clearing the cache forces a new fetch on the next Show.
            goodsModelListVO = null;
        }

        /// <summary>
        /// 商品模型项点击后保存当前选择的项
        /// </summary>
        public void OnGoodsModelItemSelect(string goodsModelCode)
        {
            // Only remembered here; the code reaches the caller on confirm.
            curSelectModelCode = goodsModelCode;
        }
    }
}
