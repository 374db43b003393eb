/*
 * Lists the user's sites 15 per page and drives loading the selected site into the scene. Init
 * requests the current page from the endpoint chosen by the source toggles. The callback then
 * returns the previous pooled entries, creates one entry per record and adopts the server's page
 * number. OnConfirm fetches the site details and downloads the configuration file, then waits for
 * one load-done notification per space model before loading slots, syncing and placing the camera.
 * currentSelect is set by entries through OnSelect, read by StartPage, and mirrored into
 * GameManager.currentExhibitionHall.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using BestHTTP;
    using Newtonsoft.Json;
    using RALNOZA.Manager.Net;
    using FENVALIX.Common;
    using FENVALIX.ExhibitionHall;
    using UnityEngine;
    using UnityEngine.UI;

    public class MineExhibitionHallWin : MonoBehaviour
    {
        public ExhibitionHallItem prefab;
        public Transform parent;
        public ToggleGroup group;
        [HideInInspector]
        public ExhibitionHallItem currentSelect;
        public Text pageText;
        public Button nextBtn;
        public Button preBtn;
        public Button refreshBtn;
        public Button clearBtn;
        private ExhibitionHallListBackVO listInfo;

        public GameObject promptInfoText;
        public Toggle mineSiteToggle;
        public Toggle clientSiteToggle;
        public Toggle companySiteToggle;
        private ProcessPage processPage;

        void Start()
        {
            this.nextBtn.onClick.AddListener(this.OnNext);
            this.preBtn.onClick.AddListener(this.OnPre);
            this.refreshBtn.onClick.AddListener(this.OnRefresh);
            this.clearBtn.onClick.AddListener(this.OnClear);
            this.mineSiteToggle.onValueChanged.AddListener(OnSelectMySite);
            this.clientSiteToggle.onValueChanged.AddListener(OnSelectClientSite);
            this.companySiteToggle.onValueChanged.AddListener(OnSelectPlatFormType);
            // The customer toggle is shown for user type A, and both the customer and scene
            // toggles for type Q; otherwise they stay as the scene sets them.
            if (GameManager.Instance.user.userType == UserType.A.ToString())
            {
                this.clientSiteToggle.gameObject.SetActive(true);
            }
            if (GameManager.Instance.user.userType == UserType.Q.ToString())
            {
                this.clientSiteToggle.gameObject.SetActive(true);
                this.companySiteToggle.gameObject.SetActive(true);
            }
            // The first load uses the default "mine" endpoint and page 1, after all listeners are
            // registered.
            this.Init();
        }

        private void OnSelectMySite(bool value)
        {
            // Only the on transition reloads, so the false events from toggles turning off never
            // trigger a request.
            if (value)
            {
                getListApi = "privenia/v1/site/list/mine";
                // owner in GameManager records the active list source (1 mine, 2 customer, 3
                // scene), and the page resets to 1 because each source has its own page count.
                GameManager.Instance.owner = 1;
                currentPage = 1;
                this.Init();
            }
        }

        private void OnSelectClientSite(bool value)
        {
            if (value)
            {
                getListApi = "privenia/v1/site/list/customer";
                GameManager.Instance.owner = 2;
                currentPage = 1;
                this.Init();
            }
        }

        private void OnSelectPlatFormType(bool value)
        {
            if (value)
            {
                getListApi = "privenia/v1/site/list/scene";
                GameManager.Instance.owner = 3;
                currentPage = 1;
                this.Init();
            }
        }

        void OnRefresh()
        {
            this.Init();
        }

        public void OnClear()
        {
            if (this.currentSelect != null)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "确认清空景站现有内容？", (isConfirm) =>
                {
                    if (!(bool)isConfirm)
                        return;

                    // A site whose url is already empty has nothing to clear, so confirming does
                    // nothing.
                    if (string.IsNullOrEmpty(this.currentSelect.exhibitionHallVO.url))
                        return;

                    this.ClearSite(() =>
                    {
                        // After the server removal, the entry shows its default cover and its url
                        // is blanked locally, so OnConfirm and StartPage treat it as cleared
                        // without reloading the list.
                        this.currentSelect.UpdateThumb(null);
                        this.currentSelect.exhibitionHallVO.url = string.Empty;
                        PageManager.Instance.LoadPage(TipPage.PageName, "景站清空成功。");
                    });
                });
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择景站。");
            }
        }
        public void ClearSite(System.Action callBack)
        {
            // Removes the selected site's content by id; callBack runs from Remove's completion
            // callback, not directly from this method.
            NetApiFactory.GetFactor<SiteNetApi>().Remove(this.currentSelect.exhibitionHallVO.id, () =>
            {
                callBack?.Invoke();
            });
        }
        void OnNext()
        {
            if (this.listInfo == null)
            {
                return;
            }
            // pages is the total page count from the last response. For example, with pages 3 and
            // currentPage 3, a popup appears instead of a request; before the first response,
            // listInfo is null and nothing happens.
            if (this.listInfo.pages > this.currentPage)
            {
                this.currentPage++;
                this.Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到最后一页");
            }
        }
        void OnPre()
        {
            // Pages are 1-based, so page 1 is the lower bound.
            if (this.currentPage > 1)
            {
                this.currentPage--;
                this.Init();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到第一页");
            }
        }
        public void Init()
        {
            // The selection is dropped because the entries it refers to are about to be unloaded;
            // GameManager.currentExhibitionHall is not touched here.
            currentSelect = null;
            // Requests page currentPage of the active endpoint with a page size of 15; results
            // arrive in OnGetListCallBack.
            NetApiFactory.GetFactor<SiteNetApi>().GetList(getListApi, this.currentPage, 15, this.OnGetListCallBack);
        }

        public void OnSelect(ExhibitionHallItem exhibitionHallVO)
        {
            this.currentSelect = exhibitionHallVO;
            if (exhibitionHallVO != null)
            {
                GameManager.Instance.currentExhibitionHall = exhibitionHallVO?.exhibitionHallVO;
            }
            else
            {
                GameManager.Instance.currentExhibitionHall = null;
            }
        }

        private int currentPage = 1;
        private string getListApi = "privenia/v1/site/list/mine";

        private void OnGetListCallBack(QCResultVO res)
        {
            // res.data is re-serialized to JSON so that the list VO's own Deserialize can parse
            // it.
            var json = JsonConvert.SerializeObject(res.data);
            this.listInfo = ExhibitionHallListBackVO.Deserialize(json);
            // The empty-list prompt shows when records are null or empty; the loop below then
            // creates no entries.
            if (listInfo.records == null || listInfo.records.Length == 0)
            {
                promptInfoText.SetActive(true);
            }
            else
            {
                promptInfoText.SetActive(false);
            }
            // Old entries go back to the pool only once a response arrives, so the previous page
            // stays visible while a request is pending.
            ClearItemList();
            for (int i = 0; listInfo.records != null && i < listInfo.records.Length; i++)
            {
                // Each entry is parented first, and Init then sets its group, name, cover and
                // scale.
                var item = PoolManager.Instance.LoadItem<ExhibitionHallItem>("Items/ExhibitionHallItem");
                this.itemList.Add(item);
                item.transform.SetParent(this.parent);
                item.Init(listInfo.records[i], this);
            }
            // currentPage adopts the page the server reports, so next and previous step from that
            // page even if it differs from the one requested; for example, current 2 of 5 pages
            // shows "2/5".
            currentPage = listInfo.current;
            this.pageText.text = listInfo.current + "/" + listInfo.pages;
        }

        private List<ExhibitionHallItem> itemList = new List<ExhibitionHallItem>();

        private void ClearItemList()
        {
            foreach (var item in itemList)
            {
                item.Unload();
            }
            itemList.Clear();
        }

        public void GetSiteCount()
        {

        }

        public void OnConfirm()
        {
            // The detail request needs a selected site whose url is non-empty; an empty url means
            // the site was cleared.
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个景站后再加载。");
                return;
            }
            if (string.IsNullOrEmpty(currentSelect.exhibitionHallVO.url))
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前景站已清空，请点击选择景模。");
                return;
            }
            GetHallInfo();
        }

        private void GetHallInfo()
        {
            // The mask page blocks input while the detail request is pending, and the callback
            // removes it.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);

            // 获取景站具体内容
            var request = new QCNetRequest();
            request.api = "privenia/v1/site/base/info";
            request.httpMethods = HTTPMethods.Get;
            request.AddData("id", currentSelect.exhibitionHallVO.id);
            request.OnRequestCompleted = OnGetHallInfoCallBack;
            QCNetManager.instance.Add(request);
        }
        private void OnGetHallInfoCallBack(QCNetRequest req, QCResultVO res, string json)
        {
            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            Singleton<ExhibitionHallFileManager>.Instance.NewData();
            var jsonStr = JsonConvert.SerializeObject(res.data);
            // The selected entry's record is replaced by the full detail response, and GameManager
            // receives the same object.
            currentSelect.exhibitionHallVO = ExhibitionHallBackVO.Deserialize(jsonStr);
            GameManager.Instance.currentExhibitionHall = currentSelect.exhibitionHallVO;
            this.processPage = PageManager.Instance.LoadPage<ProcessPage>(ProcessPage.PageName, 0);
            // The url is checked again on the fresh detail data, since the server copy decides
            // whether there is a configuration file to download.
            if (!string.IsNullOrEmpty(currentSelect.exhibitionHallVO.url))
            {
                QJDownloader.LoadRawAsset<byte[]>(ExhibitionHallConst.RESOURCES_URL + currentSelect.exhibitionHallVO.url,
                    (bbytes) =>
                {
                    // The space listeners are added only after the file has downloaded and just
                    // before LoadBfile, and they are removed at the end of the chain in
                    // OnSpaceLoaded.
                    NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnSpaceLoaded);
                    NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_PROGRESS, OnSpaceLoading);
                    Singleton<ExhibitionHallHelper>.Instance.LoadBfile(bbytes, () =>
                    {

                    });
                }, (error) =>
                  {
                      PageManager.Instance.LoadPage(TipPage.PageName, "场景加载出错(MineExhibitionHallWins):" + error);
                  },
                (progress) =>
                {
                    // The download progress values are forwarded to the progress page opened
                    // above.
                    this.processPage.UpdateProcess(progress,"下载景站配置文件:");  
                });
            }
            else
            {
                // With no url, the progress page opened above is closed again and a tip is shown
                // instead.
                PageManager.Instance.UnLoadPage(ProcessPage.PageName);
                PageManager.Instance.LoadPage(TipPage.PageName, "当前景站已清空，请点击选择景模。");
            }
        }

        /// <summary>
        /// Counts load-done notifications for the current site load and returns to 0 once every
        /// space model has reported.
        /// </summary>
        private int spaceCount = 0;

        private void OnSpaceLoaded(object obj)
        {
            DebugHelper.Log("OnSpaceLoaded");
            spaceCount++;
            // The count is compared with the space models in the loaded data; for example, with 3
            // models, the first two notifications only increment and the third starts the rest of
            // the load.
            if (spaceCount == Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.GetSpaceModels().Count)
            {
                spaceCount = 0;
                // Order matters here: slots are placed only after every space has loaded, then the
                // T file loads, then the server sync runs, and the camera and UI steps follow
                // last.
                SlotManager.Instance.LoadSlotIntoScene(Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.GetSlots());
                Singleton<ExhibitionHallHelper>.Instance.LoadTfile(() =>
                {
                    this.processPage.UpdateProcess(0, "同步数据");
                    Singleton<ExhibitionHallHelper>.Instance.SynchronizeServerInfo(() =>
                    {
                        // The camera moves to the zero point's camera position and rotation; if
                        // that point is missing, an error is logged and a fixed position with zero
                        // rotation is used.
                        XWPointModel zeroPoint = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(Singleton<PointManager>.Instance.zeroXWPointNetId);
                        PageManager.Instance.LoadPage<TopBarPage>("TopBarPage").OnLoadVfile();
                        // Light intensity and settings from the loaded site data are copied into
                        // GameManager.
                        GameManager.Instance.lightIntensity = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.lightIntensity;
                        GameManager.Instance.settingData = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.settingData;
                        if (zeroPoint == null)
                        {
                            Debug.LogError($"MineExhibitionHallWin:zeroPoint is null,and zeroXWPointNetId={Singleton<PointManager>.Instance.zeroXWPointNetId}");
                            GameManager.Instance.ChangeCameraPosRot(Vector3.one.SetY(1.5f), Vector3.zero, true);
                        }
                        else
                        {
                            GameManager.Instance.ChangeCameraPosRot(zeroPoint.GetCameraPosition(), zeroPoint.rotation,true);
                        }

                        Singleton<ExhibitionHallHelper>.Instance.ForbidenSelectView();
                        PageManager.Instance.UnLoadPage(ProcessPage.PageName);

                        // 关闭自己
                        PageManager.Instance.UnLoadPage(StartPage.PageName);

                        PageManager.Instance.LoadPage(TipPage.PageName, "景站加载完成");
                        Singleton<ExhibitionHallHelper>.Instance.DealWithBatchAddImgByServer(null);
                        GameManager.Instance.SwitchJoyCameraState(true);
                        // Removing both listeners ends this load, so later space notifications no
                        // longer reach this window; spaceCount is already back at 0.
                        NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnSpaceLoaded);
                        NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_PROGRESS, OnSpaceLoading);
                    });
                });
            }
        }

        private void OnSpaceLoading(object obj)
        {
            // The progress payload is unboxed as float, so any other payload type throws here.
            this.processPage.UpdateProcess((float)obj, "加载空间");
        }

    }
}
