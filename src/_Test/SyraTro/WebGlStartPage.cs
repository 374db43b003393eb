/*
 * Start screen that loads a site and then builds its scene. The site id comes from a default-site
 * request, made one second after Awake only while appSiteId is empty, or from appSiteId, which
 * Update polls. LoadSite fetches the site info, stores it in GameManager, starts its music, shows
 * cover and logo and downloads the site file. Once every space reports loaded, OnSpaceLoaded fills
 * the scene, fetches type and currency lists, moves the camera to the start point and hides the
 * page. Progress from both stages shares one ProcessPage.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using FENVALIX;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace _Test.SyraTro
{
    public class WebGlStartPage : BasePage
    {
        public static string PageName = "WebGlStartPage";

        /// <summary>
        /// Id of the site being loaded; Update compares appSiteId with it, so each new id loads
        /// only once.
        /// </summary>
        private string currentSiteId;

        /// <summary>
        /// Static, so it can be set without an instance; any non-empty value that differs from
        /// currentSiteId starts a reload on the next frame.
        /// </summary>
        [HideInInspector]
        public static string appSiteId;
        private string webUrl = null;

        private Dictionary<string, string> urlDic = new Dictionary<string, string>();

        public Image bgImg;
        /// <summary>
        /// Sizes the cover and logo images had in Awake; used as bounds when fitting downloaded
        /// textures.
        /// </summary>
        private Vector2 bgImgMaxSize;

        public Image logoImg;
        private Vector2 logoImgSize;

        public Text testText;

        /// <summary>
        /// Number of spaces reported loaded so far, compared with the site's space count in
        /// OnSpaceLoaded.
        /// </summary>
        private int spaceLoadedCount = 0;
        public string defaultSiteId;

        public void Awake()
        {
            bgImgMaxSize = bgImg.rectTransform.sizeDelta;
            logoImgSize = logoImg.rectTransform.sizeDelta;

            // Runs by method name after one second; if appSiteId is set by then, no default-site
            // request is made and Update does the load.
            Invoke("LoadDefaultSite", 1);

            NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_PROGRESS, OnSpaceLoading);
        }

        private void OnSpaceLoading(object obj)
        {
            // The notification payload must be a boxed float, or this cast throws.
            float progress = (float)obj;
            ShowProgress("加载空间", progress);
        }

        public ProcessPage processPage;
        private void ShowProgress(string des,float progress)
        {
            // The progress page is loaded on first use and then reused, so file and space progress
            // show in the same page.
            if (processPage == null)
            {
                processPage = PageManager.Instance.LoadPage<ProcessPage>(ProcessPage.PageName);
            }
            processPage.UpdateProcess(progress, des);
        }

        private void LoadDefaultSite()
        {
            if (string.IsNullOrEmpty(appSiteId))
            {
                NetApiFactory.GetFactor<SiteNetApi>().GetDefaultSite((long Id) =>
                {
                    currentSiteId = Id.ToString();
                    LoadSite();
                });
            }
        }

        private void Update()
        {
            // Polling every frame picks up a new appSiteId without any event; setting it to the
            // current id does nothing.
            if (!string.IsNullOrEmpty(appSiteId) && appSiteId != currentSiteId)
            {
                currentSiteId = appSiteId;
                LoadSite();
            }
        }
        /// <summary>
        /// Hides the logo until DisplayLogo loads one and opens the MessagePage; args and action
        /// are not used.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            logoImg.gameObject.SetActive(false);
            PageManager.Instance.LoadPage(MessagePage.PageName);
        }

        private void LoadSite()
        {
            // The previous site's content is cleared before the new request is queued.
            urlDic.Clear();
            ClearSite();
            QCNetRequest request = new QCNetRequest();
            request.api = "privenia/v1/site/view/info";
            request.AddData("id", currentSiteId);
            request.httpMethods = HTTPMethods.Get;
            // The callback turns result.data into an ExhibitionHallBackVO by serializing it back
            // to JSON and deserializing it.
            request.OnRequestCompleted = (req, result, json) =>
            {
                //更新VO
                ExhibitionHallBackVO siteBasicInfo = JsonConvert.DeserializeObject<ExhibitionHallBackVO>(JsonConvert.SerializeObject(result.data));

                GameManager.Instance.lan = siteBasicInfo.lng;
                // 播放音乐
                MonoSingleton<AudioManager>.Instance.PlayMusic(siteBasicInfo.audioId, "user", siteBasicInfo.isAudioRepeat == 1, siteBasicInfo.isAudioInterrupt);

                // Stored before DisplayThumbmail and DisplayLogo run, because both read the cover
                // and logo settings from GameManager rather than from siteBasicInfo.
                GameManager.Instance.currentExhibitionHall = siteBasicInfo;
                //景站默认参数（默认空间的相机高度等）
                NetApiFactory.GetFactor<LoginNetApi>().GetSiteInitParam(siteBasicInfo.userId.ToString(), (siteInitParamBackVo) => { ExhibitionHallConst.USER_DEFAULT_DATA = siteInitParamBackVo; });
                //显示景站封面
                DisplayThumbmail();
                //显示logo
                DisplayLogo();

                //根据相应景站ID加载景站Bfile
                LoadBFile(siteBasicInfo);
            };
            // The request is queued on the shared network manager, and this method returns without
            // waiting for it.
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue overwrites the empty-string
        /// default.
        /// </summary>
        private string GetValueFromUrl(string key)
        {
            string value = "";
            urlDic.TryGetValue(key, out value);
            return value;
        }

        public void LoadBFile(ExhibitionHallBackVO siteBasicInfo)
        {
            GameManager.Instance.currentExhibitionHall = siteBasicInfo;

            // With an empty url nothing is downloaded and OnSpaceLoaded is not subscribed here.
            if (!string.IsNullOrEmpty(siteBasicInfo.url))
            {
                QJDownloader.LoadRawAsset<byte[]>(ExhibitionHallConst.RESOURCES_URL + siteBasicInfo.url, (bbytes) =>
                {
                    // Removing before adding keeps one subscription and a zero count, so reloading
                    // a site does not count its spaces twice.
                    NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnSpaceLoaded);
                    spaceLoadedCount = 0;
                    NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnSpaceLoaded);
                    GameManager.Instance.InitCamera();
                    // The completion callback is empty; scene setup is driven by the space
                    // load-done notifications counted in OnSpaceLoaded.
                    Singleton<ExhibitionHallHelper>.Instance.LoadBfile(bbytes, () =>
                    {

                    });
                },(error)=> 
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "场景加载出错(WebGlStartPage):" + error);
                }
                , (progress) =>
                {
                    ShowProgress("加载景站配置文件", progress);
                });

            }
        }

        public void OnSpaceLoaded(object obj)
        {
            spaceLoadedCount++;
            // Setup runs only on the notification whose count equals the number of space models;
            // with 3 spaces, the first two calls only count.
            if (spaceLoadedCount == ExhibitionHallFileManager.Instance.exhibitionHallData.GetSpaceModels().Count)
            {
                processPage.Hide();
                SlotManager.Mode = ExhibitionMode.Preview;
                // Unsubscribed and reset so later notifications are not counted against this site.
                NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_DONE, OnSpaceLoaded);
                spaceLoadedCount = 0;
                SlotManager.Instance.LoadSlotIntoScene(ExhibitionHallFileManager.Instance.exhibitionHallData.GetSlots());
                PointManager.Instance.LoadIntoScene(ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.pointList,
                    ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId);
                PathManager.Instance.LoadIntoScene(ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.pathList, GameManager.Instance.cameraRig);
                GameManager.Instance.myLight.intensity = ExhibitionHallFileManager.Instance.exhibitionHallData.lightIntensity;

                // The login page is offered only on mobile, when a saved login phone key exists
                // and no user is logged in yet.
                if (Singleton<ExhibitionHallHelper>.Instance.PrefsHasKey("LoginPhoneKey") && ExhibitionHallTool.IsMobilePlat && GameManager.Instance.cUserBackVO == null)
                {
                    // 弹个登录界面
                    PageManager.Instance.LoadPage(LoginPageAPP.PageName);
                }

                // Read before the asynchronous chain below and passed to the camera move at its
                // end.
                long defaultSpaceId = SpaceManager.Instance.GetZeroSpace().id;

                // 场景类型
                GetSceneSiteType(() =>
                {
                    // 空间类型
                    GetSpaceType(() =>
                    {
                        // Site types, then space types, then the currency list are fetched one
                        // after another; the camera move and Hide wait for all three.
                        NetApiFactory.GetFactor<CurrencyNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (list) =>
                        {
                            // An empty currency list leaves GameManager.currency unchanged;
                            // otherwise the first record is used.
                            if (list.records.Length != 0)
                            {
                                GameManager.Instance.currency = list.records[0];
                            }

                            long zeroXWPointNetId = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
                            XWPointModel zeroXWPointModel = PointManager.Instance.GetPointModel<XWPointModel>(zeroXWPointNetId);
                            GameManager.Instance.ChangeCameraPosRot(zeroXWPointModel.GetCameraPosition(), zeroXWPointModel.rotation, false, null, defaultSpaceId, LoadPageByH5Data);
                            Hide();
                            
                        });
                    });

                    // Requested as soon as site types arrive, alongside the space-type request;
                    // nothing waits for it.
                    GetCommodityType();
                });
            }
        }

        /// <summary>
        /// 是否需要展示元素页面
        /// </summary>
        private void LoadPageByH5Data()
        {
            // The id must be a numeric string for either page type, or long.Parse throws; a type
            // other than "1" or "2" opens nothing but still clears the VO.
            if (GameManager.Instance.h5BackVO != null)
            {
                if (GameManager.Instance.h5BackVO.type == "1")
                {
                    //艺术品购买页面
                    PageManager.Instance.LoadPage<ElementSalePageAPP>(ElementSalePageAPP.PageName, long.Parse(GameManager.Instance.h5BackVO.id));
                    // Opening the sale page unloads the info page, while opening the info page
                    // below unloads MainPage.
                    PageManager.Instance.UnLoadPage(MyElementInfoPageAPP.PageName);
                }
                else if (GameManager.Instance.h5BackVO.type == "2")
                {
                    //艺术品详情页面
                    PageManager.Instance.LoadPage<MyElementInfoPageAPP>(MyElementInfoPageAPP.PageName, long.Parse(GameManager.Instance.h5BackVO.id));
                    PageManager.Instance.UnLoadPage(MainPage.PageName);
                }
                //清空当前h5跳转VO
                GameManager.Instance.h5BackVO = null;
            }
        }

        /// <summary>
        /// 获取商品类型
        /// </summary>
        private void GetCommodityType()
        {
            NetApiFactory.GetFactor<TriggerNetApi>().GetCommodityTypes((comTypeListVO) =>
            {
                // Stored in a static list, so the latest reply replaces any earlier one.
                ExhibitionHallConst.COMMODITY_TYPE_LIST = comTypeListVO;
            });
        }

        /// <summary>
        /// 获取景站类型
        /// </summary>
        private void GetSceneSiteType(Action onComplete = null)
        {
            NetApiFactory.GetFactor<SiteNetApi>().GetSiteTypeList((typeListVO) =>
            {
                // Stored before onComplete runs, so the next step can already read SITE_TYPE_LIST.
                ExhibitionHallConst.SITE_TYPE_LIST = typeListVO;
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// 获取空间类型列表
        /// </summary>
        private void GetSpaceType(Action onComplete = null)
        {
            NetApiFactory.GetFactor<SpaceNetApi>().GetSpaceTypes((spaceTypeListVO) =>
            {
                ExhibitionHallConst.SPACE_TYPE_LIST = spaceTypeListVO;
                onComplete?.Invoke();
            });
        }

        private void DisplayThumbmail()
        {
            // isDisplayCover 0 hides both the cover image and this page's own background Image;
            // any other value shows them and loads the cover.
            if (GameManager.Instance.currentExhibitionHall.isDisplayCover == 0)
            {
                bgImg.gameObject.SetActive(false);
                GetComponent<Image>().enabled = false;
            }
            else
            {
                bgImg.gameObject.SetActive(true);
                GetComponent<Image>().enabled = true;

                QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + GameManager.Instance.currentExhibitionHall.coverUrl, (_texture) =>
                {
                    bgImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    // The cover is fitted using the size bgImg had in Awake together with the
                    // texture's width and height.
                    bgImg.rectTransform.sizeDelta = Utils.GetAdaptSize(bgImgMaxSize.x, bgImgMaxSize.y, _texture.width, _texture.height);
                });
            }
        }
        public void DisplayLogo()
        {
            if (!string.IsNullOrEmpty(GameManager.Instance.currentExhibitionHall.logoUrl))
            {
                QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + GameManager.Instance.currentExhibitionHall.logoUrl, (_texture) =>
                {
                    // The logo is shown only when its texture arrives; until then it stays hidden
                    // from Show.
                    logoImg.gameObject.SetActive(true);
                    logoImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    logoImg.rectTransform.sizeDelta = Utils.GetAdaptSize(logoImgSize.x, logoImgSize.y, _texture.width, _texture.height);
                    // SetNativeSize runs last, so the logo ends at the sprite's own pixel size and
                    // replaces the fitted size set just before.
                    logoImg.SetNativeSize();
                });
            }
            else
            {
                logoImg.gameObject.SetActive(false);
            }
        }

        public override void Hide()
        {
            if (ExhibitionHallTool.IsMobilePlat)
            {
                // On mobile the parent's child named "bg" is hidden as well.
                transform.parent.Find("bg").gameObject.SetActive(false);
            }
            bgImg.gameObject.SetActive(false);
            // With the sprites dropped, a later Show displays no old cover or logo until new
            // textures arrive.
            if (bgImg.sprite != null)
            {
                bgImg.sprite = null;
            }
            logoImg.gameObject.SetActive(false);
            if (logoImg.sprite != null)
            {
                logoImg.sprite = null;
            }
        }

        /// <summary>
        /// 销毁当前景站
        /// </summary>
        private void ClearSite()
        {
            // Unloading happens only when a site was set before, so the first LoadSite skips it.
            if (GameManager.Instance.currentExhibitionHall != null)
            {
                Singleton<ExhibitionHallHelper>.Instance.UnLoadAll();
            }
        }
    }
}
