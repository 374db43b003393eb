/*
 * Paged element picker. Show requires a saved hall, queries each previously selected element id to
 * preload the selection, then requests the current page of the hall's elements. Each response
 * recycles the existing rows and loads ConnectElementItem rows from the pool, grouping their
 * toggles when single selection is on. Rows report toggles through OnSelectItem, which previews
 * the element's images and updates selectList, an id-matched list kept across pages. Confirm hands
 * that list to the caller's callback, and Hide resets all state so the next Show starts from page
 * one.
 */
using System;
using System.Collections.Generic;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 选择元素弹出页面
    /// </summary>
    public class ConnectElementPage : BasePage
    {

        public static string PageName = "ConnectElementPage";

        private string itemPrefabName = "Items/ConnectElementItem";
        public InputField searchInput;
        public Button searchBtn;
        public Image elementPic1;
        public Image elementPic2;
        public Button openUrlBtn;
        /// <summary>
        /// The two preview picture rects share one bound, maxSize, taken from the first rect's
        /// layout width in Start.
        /// </summary>
        private RectTransform element1Rect;
        private RectTransform element2Rect;
        private float maxSize;

        //列表父对象
        public Transform parent;
        //成员父对象的开关组件
        private ToggleGroup group;

        public Text pageText;
        public Button nextBtn;
        public Button preBtn;
        public Button confirmBtn;
        public Button closeBtn;


        /// <summary>
        /// 1-based page number, replaced with the server's current page in each response.
        /// </summary>
        private int currentPage = 1;

        private ElementListBackVO listInfo;
        private ElementBackVO currentSelected;
        /// <summary>
        /// Show casts its args to this type, so callers must pass a PageArgs.
        /// </summary>
        private PageArgs pageArgs;
        private Action<object> onSelected;

        /// <summary>
        /// Elements chosen across all pages. In single-select mode it holds at most one entry.
        /// </summary>
        private List<ElementBackVO> selectList = new List<ElementBackVO>();
        private void Start()
        {
            closeBtn.onClick.AddListener(Hide);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);
            confirmBtn.onClick.AddListener(OnConfirm);
            openUrlBtn.onClick.AddListener(OnOpenUrl);
            group = parent.GetComponent<ToggleGroup>();

            element1Rect = elementPic1.rectTransform;
            element2Rect = elementPic2.rectTransform;
            maxSize = element1Rect.sizeDelta.x;
        }
        public bool HasSelected(ElementBackVO connectElement)
        {
            // Matches by id, because the same element arrives as different objects from list pages
            // and from Query.
            return (selectList.Find(vo => vo.id == connectElement.id)) != null;
        }
        private void OnOpenUrl()
        {
            if (currentSelected != null)
            {
                if (!string.IsNullOrEmpty(currentSelected.triggerValue))
                {
                    UnityEngine.Application.OpenURL(currentSelected.triggerValue);
                }
            }
        }
        private void OnConfirm()
        {
            // The callback receives selectList itself, which Hide clears right after the callback
            // returns.
            onSelected?.Invoke(selectList);
            Hide();
        }

        public override void Hide()
        {
            listInfo = null;
            currentSelected = null;
            currentPage = 1;
            selectList.Clear();
            gameObject.SetActive(false);
            onSelected = null;
            elementPic1.sprite = null;
            elementPic2.sprite = null;
        }

        private void Init()
        {
            // Passes the hall id, OnReqCallBack as the result handler, 8, and currentPage.
            NetApiFactory.GetFactor<ElementNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, OnReqCallBack, 8, currentPage);
        }

        public override void Show(object args, Action<object> action)
        {
            // Without a saved hall, only a tip is shown; the page stays hidden and the callback is
            // not stored.
            if (GameManager.Instance.currentExhibitionHall == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先保存景站");
                return;
            }
            pageArgs = (PageArgs)args;
            onSelected = action;
            gameObject.SetActive(true);
            if (pageArgs.selecteds != null)
            {
                // Each nonzero id is queried separately. Results arrive asynchronously and may be
                // added after the list page has loaded; in single-select mode the last to arrive
                // wins.
                foreach(long selectedElId in pageArgs.selecteds)
                {
                    if (selectedElId != 0)
                    {
                        NetApiFactory.GetFactor<ElementNetApi>().Query(selectedElId, (res) =>
                        {
                            ElementBackVO elementBackVO = ElementBackVO.Deserialize(res.data);
                            AddSelectVo(elementBackVO);
                        });
                    }
                }
            }
            
            Init();
        }

        private void OnReqCallBack(ElementListBackVO backVoList)
        {
            listInfo = backVoList;
            // Every row under parent goes back to the pool before the new page's rows are created.
            ConnectElementItem[] childs = parent.GetComponentsInChildren<ConnectElementItem>();
            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].UnLoad();
            }
            foreach (ElementBackVO elementInfo in listInfo.records)
            {
                ConnectElementItem item = MonoSingleton<PoolManager>.Instance.LoadItem<ConnectElementItem>(itemPrefabName);
                item.Init(elementInfo, this);
                // Only single-select rows share the ToggleGroup, which allows one toggle on at a
                // time.
                if (pageArgs.singleSelect)
                {
                    item.SetGroup(group);
                }
                item.transform.SetParent(parent);
            }
            currentPage = listInfo.current;
            // Shows current and total pages, for example 2/5.
            pageText.text = listInfo.current + "/" + listInfo.pages;
        }

        public void OnSelectItem(ElementBackVO elementVo, bool isOn)
        {
            // Turning a row on previews and selects it. Turning it off removes every entry with
            // that id.
            if (isOn)
            {
                ShowInfo(elementVo);
                AddSelectVo(elementVo);

            }
            else
            {
                RemoveSelectVo(elementVo);
            }
        }
        public void ShowInfo(ElementBackVO elementVo)
        {
            currentSelected = elementVo;
            // Each picture loads only when its URL is non-empty; otherwise the previous sprite
            // stays.
            if (!string.IsNullOrEmpty(elementVo.imageUrl))
            {
                AdaptSize(elementVo.imageUrl, element1Rect, maxSize);
            }
            if (!string.IsNullOrEmpty(elementVo.saleImageUrl))
            {
                AdaptSize(elementVo.saleImageUrl, element2Rect, maxSize);
            }
        }
        private void OnNext()
        {
            if(listInfo == null)
            {
                return;
            }
            // Advances only while pages exceeds currentPage. For example, with 3 pages, pressing
            // next on page 3 shows a popup instead.
            if (listInfo.pages>currentPage)
            {
                currentPage++;
                Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到最后一页");
            }
        }
        private void OnPre()
        {
            if (listInfo == null)
            {
                return;
            }
            // Page 1 is the lower bound, so pressing back there only shows a popup.
            if (currentPage > 1)
            {
                currentPage--;
                Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到第一页");
            }
        }
        private void AddSelectVo(ElementBackVO connectEl)
        {
            // Single-select replaces the only entry, so selecting element B after A leaves just B.
            if (pageArgs.singleSelect)
            {
                if(selectList.Count == 0)
                {
                    selectList.Add(connectEl);
                }
                else
                {
                    selectList[0] = connectEl;
                }
            }
            else
            {
                // Matched by id, as in HasSelected.
                if (!HasSelected(connectEl))
                {
                    selectList.Add(connectEl);
                }
            }
        }
        private void RemoveSelectVo(ElementBackVO connectEl)
        {
            selectList.RemoveAll(vo => vo.id == connectEl.id);
        }

        private void AdaptSize(string texUrl,RectTransform target, float maxSize)
        {
            // Loads from the resources base URL plus the relative path. The sprite and size are
            // set in the local callback once loading succeeds.
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + texUrl, LoadSuccess, null, null);
            void LoadSuccess(Texture2D texture)
            {
                Image image = target.GetComponent<Image>();
                // The rect takes the size Utils.GetAdaptSize computes from the maxSize square and
                // the texture dimensions. The sprite spans the full texture with its pivot at the
                // bottom-left.
                Vector2 vector = Utils.GetAdaptSize(maxSize, maxSize, texture.width, texture.height);
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                target.sizeDelta = vector;
            }
        }

        /// <summary>
        /// Arguments for Show: whether selection is single, and ids already selected, which may be
        /// null or contain 0.
        /// </summary>
        public class PageArgs
        {
            public bool singleSelect;
            public List<long> selecteds;

            public PageArgs(bool _singleSelect, List<long> _selecteds)
            {
                singleSelect = _singleSelect;
                selecteds = _selecteds;
            }
        }
        
    }
}
