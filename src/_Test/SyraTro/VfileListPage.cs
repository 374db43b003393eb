/*
 * Shows a paged list of site models from SiteModelNetApi, filtered by the slot code chosen in the
 * dropdown and by a user or public scope set by the toggle, and passes the chosen model to the
 * caller's callback on confirm. Init runs from Start, refresh, paging and the toggle. It aborts
 * pending network and download work, requests page currentPage with 15 records, and shows a mask
 * page until ShowVfileList rebuilds the pooled VfileItem rows. A search flow opens a web page,
 * then polls once a second until a result id arrives, loads that model and confirms it directly.
 * Show sets the callback and the search site id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class VfileListPage : BasePage
    {
        public static string PageName = "VfileListPage";

        public Button confirmBtn;
        public Transform listParent;
        public ToggleGroup group;

        public Dropdown vfileTypeListDropD;
        /// <summary>
        /// Last list reply, set by ShowVfileList; OnNext reads its pages count.
        /// </summary>
        private SiteModelListBackVO listInfo;
        public Text pageText;

        public Button refreshBtn;
        public Button nextBtn;
        public Button preBtn;
        public Button closeBtn;

        public Button searchVfileBtn;

        public Toggle myVfileToggle;

        /// <summary>
        /// 1-based page index sent with each list request; reset to 1 whenever the scope or slot
        /// code changes.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// Set by OnSelect from a row or by a search result, and cleared each time a list is shown,
        /// so confirming needs a fresh choice after every reload.
        /// </summary>
        public SiteModelBackVO currentSelect;



        /// <summary>
        /// Scope sent with each list request: "user" while the toggle is on, "public" when it is
        /// off.
        /// </summary>
        private string vfileType = "user";

        /// <summary>
        /// Callback given to Show; Hide clears it, so a hidden page reports nothing more.
        /// </summary>
        private Action<object> onConfirmAction;
        /// <summary>
        /// Dropdown options are built from this list in order, so a dropdown value is also an index
        /// into it.
        /// </summary>
        public List<string> slotCodeList;

        private void Awake()
        {
            // The dropdown stays disabled unless the loop adds at least one slot code.
            vfileTypeListDropD.interactable = false;
            vfileTypeListDropD.ClearOptions();
            foreach (var slotCode in slotCodeList)
            {
                vfileTypeListDropD.options.Add(new Dropdown.OptionData(slotCode));
                vfileTypeListDropD.interactable = true;
            }
            // Selects the first option; Init later indexes slotCodeList with this value.
            vfileTypeListDropD.value = 0;
        }

        void Start()
        {
            confirmBtn.onClick.AddListener(OnConfirm);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);
            refreshBtn.onClick.AddListener(OnRefresh);
            closeBtn.onClick.AddListener(OnClose);
            searchVfileBtn.onClick.AddListener(OnSearchVfile);
            vfileTypeListDropD.onValueChanged.AddListener(OnVfileTypeSelect);
            myVfileToggle.onValueChanged.AddListener(OnSelectMyVfile);
            // Loads the first page once all listeners are attached.
            Init();
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnSelectMyVfile(bool value)
        {
            if (value)
            {
                vfileType = "user";
            }
            else
            {
                vfileType = "public";
            }
            // A new scope restarts at page 1 because the old page count no longer applies.
            currentPage = 1;
            Init();
        }

        /// <summary>
        /// Polling flag, true while a search is pending; a cancel or a poll reply sets it false,
        /// which ends the coroutine loop at its next check.
        /// </summary>
        private bool queryVfile;
        /// <summary>
        /// Taken from Show's argument; it is sent in the search URL and with every poll.
        /// </summary>
        private string querySceneSiteId;

        private void OnSearchVfile()
        {
            // Asks for a site id through the input page; a null or empty answer shows a tip and
            // starts no search.
            PageManager.Instance.LoadPage(InputPage.PageName, "请输入搜索景站id", (obj) =>
            {
                string searchVfileId = obj as string;
                if (string.IsNullOrEmpty(searchVfileId))
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "请输入正确的景站id");
                    return;
                }

                // The search runs in an external page opened by URL; this page learns the outcome
                // only by polling.
                Application.OpenURL(ExhibitionHallConst.WEBGL_URL + searchVfileId + "&searchsiteid=" + querySceneSiteId);
                queryVfile = true;

                // Waiting popup in cancel style; a false result from it clears queryVfile so
                // polling stops.
                PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "正在查询空间，请稍候", confirmObj =>
                {
                    bool isClickConfirmBtn = (bool)confirmObj;
                    if (!isClickConfirmBtn)//取消了此次查询
                    {
                        queryVfile = false;
                    }
                }).SetStyle(PopWinPage.PopWinStyle.POPWIN_STYLE_CANCEL);
                //3分钟内 每1秒轮训一次查询结果
                StartCoroutine(nameof(QuerySearchVfileResultTimer), 180);
            });
        }

        /// <summary>
        /// Each pass waits one second and counts queryDuration down. At zero it reports failure
        /// with id 0; otherwise it sends a poll. Started with 180, pass 180 ends with the failure
        /// report, so at most 179 polls go out. A poll reply closes the popup, passes vo.data to
        /// OnSearchComplete and clears the flag.
        /// </summary>
        IEnumerator QuerySearchVfileResultTimer(float queryDuration)
        {
            while (queryVfile)
            {
                yield return new WaitForSeconds(1);
                queryDuration -= 1;
                if (queryDuration <= 0)
                {
                    OnSearchComplete(0);
                    break;
                }

                NetApiFactory.GetFactor<SearchVfileNetApi>().QuerySearchVfileResult(querySceneSiteId, (SearchVfileResultBackVO vo) =>
                {
                    PageManager.Instance.UnLoadPage(PopWinPage.PageName);

                    OnSearchComplete(vo.data);

                    queryVfile = false;

                });
            }
        }

        /// <summary>
        /// Id 0 means no result: it shows a tip and clears the selection. Any other id loads that
        /// model, selects it and calls OnConfirm, which passes it to the caller and hides the page.
        /// </summary>
        private void OnSearchComplete(long searchResultId)
        {
            //如果searchResultId为0 说明搜索失败
            if (searchResultId == 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "搜索景模失败！");
                currentSelect = null;
                return;
            }

            //根据返回结果查询空间信息
            NetApiFactory.GetFactor<SiteModelNetApi>().Query(searchResultId, (vfileBackVo) =>
            {
                currentSelect = vfileBackVo;
                OnConfirm();//直接确定选择
            });
        }

        /// <summary>
        /// Every index, including 0, reloads the list for the chosen slot code.
        /// </summary>
        private void OnVfileTypeSelect(int index)
        {
            // Returns early when the dropdown is empty, because the value is used as an index into
            // slotCodeList.
            if (vfileTypeListDropD.options.Count == 0)
                return;
            string slotCode = slotCodeList[vfileTypeListDropD.value];
            currentPage = 1;
            // Unlike Init, this request neither aborts pending work nor shows the mask page.
            NetApiFactory.GetFactor<SiteModelNetApi>().GetListInfo(slotCode, vfileType, currentPage, 15, (modelListBackVo) =>
            {
                ShowVfileList(modelListBackVo);
            });
        }

        private void OnClose()
        {
            // Closing reports null to the caller, which separates a cancel from a confirmed model.
            onConfirmAction?.Invoke(null);
            Hide();
        }

        private void OnRefresh()
        {
            Init();
        }

        private void OnNext()
        {
            // pages is the page count from the last reply. For example, with 3 pages, next works
            // from pages 1 and 2, and page 3 shows a popup instead.
            if (listInfo.pages > currentPage)
            {
                currentPage++;
                Init();
                return;
            }

            PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到最后一页");
        }

        /// <summary>
        /// Stops at page 1 and shows a popup instead of requesting page 0.
        /// </summary>
        private void OnPre()
        {
            if (currentPage > 1)
            {
                currentPage--;
                Init();
                return;
            }

            PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到第一页");
        }

        public void OnSelect(SiteModelBackVO vfile)
        {
            currentSelect = vfile;
        }

        public void Init()
        {
            // Aborts any request or download still in flight before asking for the new page.
            QCNetManager.instance.Abort();
            QJDownloader.Instance.Abort();

            NetApiFactory.GetFactor<SiteModelNetApi>().GetListInfo(slotCodeList[vfileTypeListDropD.value], vfileType, currentPage, 15, (modelListBackVo) =>
           {
               ShowVfileList(modelListBackVo);
           });

            // The mask page blocks input until ShowVfileList unloads it when the reply arrives.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
        }



        private void ShowVfileList(SiteModelListBackVO modelListBackVo)
        {
            // Returns every current row to the pool before building rows for the new records.
            var items = listParent.GetComponentsInChildren<VfileItem>();
            foreach (var item in items)
            {
                item.UnLoad();
            }

            listInfo = modelListBackVo;
            for (int i = 0; i < listInfo.records.Length; i++)
            {
                var vfileItem = MonoSingleton<PoolManager>.Instance.LoadItem<VfileItem>("Items/VfileItem");
                vfileItem.transform.SetParent(listParent);
                vfileItem.Init(listInfo.records[i], this);
            }

            // Turns every toggle off, allowing none to be on, and clears the selection, since the
            // old rows are gone.
            group.SetAllTogglesOff(true);
            currentSelect = null;
            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            // Shows current/total from the reply, e.g. 2/5.
            pageText.text = $"{listInfo.current}/{listInfo.pages}";
        }

        /// <summary>
        /// Refuses to confirm without a selection; otherwise invokes the callback before Hide
        /// clears it.
        /// </summary>
        private void OnConfirm()
        {
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个展厅后再创建");
                return;
            }
            onConfirmAction?.Invoke(currentSelect);
            Hide();

        }

        public override void Show(object args, Action<object> action)
        {
            // A non-string argument leaves the search site id null.
            querySceneSiteId = args as string;
            gameObject.SetActive(true);
            onConfirmAction = action;
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            onConfirmAction = null;
        }
    }

    public class VfileListWin : MonoBehaviour
    {

    }
}
