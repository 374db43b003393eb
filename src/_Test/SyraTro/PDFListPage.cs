/*
 * Shows a paged list of PDF records fetched from PDFNetApi and lets the user pick one for a
 * caller-supplied callback. Show resets to page 1 and calls ShowData, and each press of the next
 * button increments currentPage and calls ShowData again. Each response appends its records to
 * cacheList and creates pooled PDFListPageItem rows under content. HasMoreData compares the
 * server's total with cacheList to switch the next button between its load-more and no-more
 * states. The confirm button passes the selected row's record to the callback, then Hide returns
 * every row to the pool.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PDFListPage : BasePage
    {
        public static readonly string PageName = "PDFListPage";
        /// <summary>
        /// Rows now in the content area; Hide walks this list to return each one to the pool.
        /// </summary>
        private List<PDFListPageItem> itemList = new List<PDFListPageItem>();
        /// <summary>
        /// Every record received since Show, across all pages; its count is what HasMoreData
        /// compares with the server total.
        /// </summary>
        private List<PDFBackVO> cacheList = new List<PDFBackVO>();

        public Button closeBtn;
        public Button confirmBtn;
        public Button nextBtn;
        public RectTransform content;

        private Action<object> onSelectAction;
        private PDFListPageItem curSelectItem;
        private int currentPage = 1;
        /// <summary>
        /// Last page response, kept so HasMoreData can read total; while it is null HasMoreData
        /// reports more data.
        /// </summary>
        private PDFListBackVO pdfListBackVO;

        void Awake()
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
            curSelectItem = null;
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            onSelectAction = action;
            // The confirm button only appears when a callback was passed, since confirming needs
            // somewhere to deliver the record.
            confirmBtn.gameObject.SetActive(action != null);
            currentPage = 1;
            ShowData();
        }

        private void ShowData()
        {
            if (!HasMoreData())
            {
                InitScrollView(cacheList);
                return;
            }

            // The records are copied into a separate list so that only this page's records get new
            // rows, while cacheList keeps the running total.
            NetApiFactory.GetFactor<PDFNetApi>().GetList(currentPage, 21, (backVo) =>
            {
                pdfListBackVO = backVo;
                cacheList.AddRange(backVo.records);
                List<PDFBackVO> backVos = new List<PDFBackVO>();
                backVos.AddRange(backVo.records);
                InitScrollView(backVos);
                // Called after cacheList grows, only to refresh the next button; for example, a
                // total of 30 with 30 cached records disables it.
                HasMoreData();
            });
        }

        private void InitScrollView(List<PDFBackVO> list)
        {
            foreach (var backVo in list)
            {
                var item = MonoSingleton<PoolManager>.Instance.LoadItem<PDFListPageItem>(PDFListPageItem.itemName);
                item.Init(this, backVo);
                itemList.Add(item);
                item.transform.SetParent(content);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// The button is first reset to its enabled load-more label, then disabled only when a
        /// response exists and its total equals the cached count.
        /// </summary>
        private bool HasMoreData()
        {
            nextBtn.interactable = true;
            nextBtn.GetComponentInChildren<Text>().text = "加载更多";
            if (pdfListBackVO != null && pdfListBackVO.total == cacheList.Count)
            {
                nextBtn.interactable = false;
                nextBtn.GetComponentInChildren<Text>().text = "没有更多了！";
                return false;
            }

            return true;
        }

        internal void OnItemSelected(PDFListPageItem pdfItem)
        {
            curSelectItem = pdfItem;
            // The clicked row turns on its own marker in PDFListPageItem.OnPointerClick, so this
            // loop only clears the others.
            foreach (var item in itemList)
            {
                if (item != pdfItem)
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
            // With no row chosen, a tip page is shown and this page stays open.
            if (curSelectItem == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择一个PDF文件");
                return;
            }

            onSelectAction?.Invoke(curSelectItem.backVo);
            Hide();
        }

        private void OnNextBtn()
        {
            currentPage++;
            ShowData();
        }
    }
}
