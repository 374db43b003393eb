/*
 * A paged 2D list of goods that shows nine records per page and reuses pooled item views under
 * itemRoot. Show resets to page 1 and requests that page. Each response sets the page count,
 * refreshes the pager buttons and text, reuses existing item views, adds more when needed and
 * returns leftover views to the pool. Hide returns all item views to the pool. The header shows
 * the user's nickname or a login button, depending on whether a user is logged in.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class FenleRio2DPage : BasePage
    {
        public static string PageName = "FenleRio/FenleRio2DPage";
        private const int GOODS_INFO_PER_PAGE = 9;
        //===========
        public Button loginBtn;
        public Text userNameText;
        public Button returnToFenlerioBtn;
        public Button returnToFrontPageBtn;

        public Transform itemRoot;
        public Button prevPageBtn;
        public Button nextPageBtn;
        public Text pageInfoText;

        /// <summary>
        /// Current page, counted from 1; kept between 1 and pageCount by the pager handlers.
        /// </summary>
        private int curPage;
        /// <summary>
        /// Total pages from the last response; it is 0 until the first response arrives, so before
        /// then Next cannot advance.
        /// </summary>
        private int pageCount;
        
        void Awake()
        {
            curPage = 1;
            pageInfoText.text = "0 / 0";
            
            loginBtn.onClick.AddListener(OnLoginBtnClick);
            returnToFenlerioBtn.onClick.AddListener(OnToFenlerioClick);
            returnToFrontPageBtn.onClick.AddListener(OnToFrontPageClick);
            prevPageBtn.onClick.AddListener(OnPrevPageBtnClick);
            nextPageBtn.onClick.AddListener(OnNextPageBtnClick);
            
            DisplayLoginOrUserName();
        }
        
        void DisplayLoginOrUserName()
        {
            if(GameManager.Instance.cUserBackVO != null)
            {
                userNameText.gameObject.SetActive(true);
                userNameText.text = GameManager.Instance.cUserBackVO.nickName;
                
                loginBtn.gameObject.SetActive(false);
            }
            else
            {
                userNameText.gameObject.SetActive(false);
                userNameText.text = string.Empty;
                
                loginBtn.gameObject.SetActive(true);
            }
        }
        
        void OnLoginBtnClick()
        {
            PageManager.Instance.LoadPage(LoginPage.PageName, null, res =>
            {
                DisplayLoginOrUserName();
            });
        }
        
        void OnToFenlerioClick()
        {
            Hide();
            Singleton<PathManager>.Instance.Play(Singleton<FenleRioHelper>.Instance.rotatePathCtrl);
            GameManager.Instance.LoadCameraTransInfo();
        }
        
        void OnToFrontPageClick()
        {
            Hide();
            PageManager.Instance.LoadPage(FenleRioFrontViewPage.PageName, false);
        }

        void OnPrevPageBtnClick()
        {
            // The page number only moves when a page exists in that direction, but the current
            // page is requested again either way.
            if(curPage > 1)
            {
                curPage--; 
            }
            
            UpdatePageBtnState();
            LoadAndShowPageItem(curPage);
        }
        
        void OnNextPageBtnClick()
        {
            if(curPage < pageCount)
            {
                curPage = curPage + 1; 
            }
            
            UpdatePageBtnState();
            LoadAndShowPageItem(curPage);
        }

        /// <summary>
        /// With curPage 1 and pageCount 3, Previous is disabled, Next is enabled and the text reads
        /// "1 / 3".
        /// </summary>
        void UpdatePageBtnState()
        {
            prevPageBtn.interactable = curPage > 1;
            nextPageBtn.interactable = curPage < pageCount;
            pageInfoText.text = curPage + " / " + pageCount;
        }
        
        // Utility functions
        void AddGoodsItem(FenleRioGoodsBackVO vo)
        {
            FenleRio2DPageItem pageItem = PoolManager.Instance.LoadItem<FenleRio2DPageItem>(FenleRio2DPageItem.PrefabName);
            // worldPositionStays is false, so the item keeps its layout values under itemRoot and
            // is not repositioned to hold its old world position.
            pageItem.transform.SetParent(itemRoot, false);
            pageItem.SetData(vo);
        }
        
        void LoadAndShowPageItem(int pageIdx)
        {
            var fenlerioGoodsApi = NetApiFactory.GetFactor<FenleRioGoodsNetApi>();
            // The request uses curPage, so the page shown is whichever page is current when the
            // request is made.
            fenlerioGoodsApi.GetGoodsListPage(curPage, GOODS_INFO_PER_PAGE, goodsListVO =>
            {
                pageCount = goodsListVO.pages;
                UpdatePageBtnState();
                
                FenleRio2DPageItem[] exsitItems = itemRoot.GetComponentsInChildren<FenleRio2DPageItem>();
                int idx = 0;
                // Existing views are filled in order and new ones are added only past their count:
                // with 9 views and 4 records, views 0 to 3 get data and the loop below clears and
                // pools views 4 to 8.
                foreach (var goods in goodsListVO.records)
                {
                    if(idx < exsitItems.Length)
                    {
                        exsitItems[idx].SetData(goods);
                    }
                    else
                    {
                        AddGoodsItem(goods);
                    }
                    idx++;
                }
                
                for(int i = idx; i < exsitItems.Length; i++)
                {
                    exsitItems[i].Clear();
                    PoolManager.Instance.UnLoadItem(exsitItems[i].gameObject);
                }
            });
        }

        void UnloadItems()
        {
            var items = itemRoot.GetComponentsInChildren<FenleRio2DPageItem>();
            foreach (var item in items)
            {
                item.Clear();
                PoolManager.Instance.UnLoadItem(item.gameObject);
            }
        }
        
        // override
        public override void Show(object args, System.Action<object> action)
        {
            // Each Show starts again from page 1.
            curPage = 1;
            gameObject.SetActive(true);
            LoadAndShowPageItem(curPage);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // Returning every item view to the pool means the next Show builds its views again.
            UnloadItems();
        }
    }
}
