/*
 * Shows a scene image as a 2D page, together with its name, its note, its spreadsheet text,
 * related element images, trigger markers over the image, and a row of view images fetched for
 * that image. Show first returns all pooled items from the previous showing, then starts the
 * texture download, the spreadsheet lookup and the view image request. Each of these finishes in a
 * callback, so the panels fill in independently. Markers are placed only after the texture has set
 * siteImg's size. Closing hides the page, returns the pooled items and unloads the control page.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using FENVALIX.ExhibitionHall;
    using FENVALIX.Common;
    using System.Linq;

    public class Show2DNonePage : BasePage
    {
        /// <summary>
        /// The page to load depends on the platform: "QJImage2dNonePageAPP" on mobile,
        /// "Show2DNonePage" elsewhere.
        /// </summary>
        public static string PageName { get {
                if (ExhibitionHallTool.IsMobilePlat) {
                    return "QJImage2dNonePageAPP";
                }
                return "Show2DNonePage";
            }
        }
        public Button closeBtn;
        public Button returnBtn;
        public Transform viewImgParent;
        public Transform linkImgParent;
        /// <summary>
        /// These lists own the pooled items spawned for the current image until the next Show or
        /// Hide unloads them.
        /// </summary>
        private List<ViewImg> showViewImgList = new List<ViewImg>();
        private List<ElementItem> qJImgLinkElementItemList = new List<ElementItem>();
        private List<TriggerImageItem> triggerItemList = new List<TriggerImageItem>();

        public Image siteImg;
        /// <summary>
        /// The designed image size, used as the fitting box for each texture.
        /// </summary>
        private Vector2 maxSize;
        public Text siteImgNameText;
        public Text siteImgNoteText;
        public Text siteImgExcelText;

        private void Awake()
        {
            // Captured before any resize; ShowQJImage changes sizeDelta, so reading it later would
            // shrink the box to the last image.
            maxSize = siteImg.rectTransform.sizeDelta;
            closeBtn.onClick.AddListener(OnClose);
            returnBtn.onClick.AddListener(OnClose);
        }

        public override void Show(object args, System.Action<object> action)
        {
            // Items from the previous image go back to the pool even if Hide was skipped.
            ClearCloneImg();
            ClearCloneTriggerImg();
            ClearCloneLinkImg();
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
            // The argument is used as a QJImageModel throughout.
            QJImageModel qJImageModel = args as QJImageModel;
            ShowQJImage(qJImageModel);
            SetQJImgInfo(qJImageModel);
            ShowQJImgInfoFromExcel(qJImageModel);
            CreateViewImage(qJImageModel);
            gameObject.SetActive(true);
            // The control page receives the same model so it can locate this image in its space's
            // sequence.
            PageManager.Instance.LoadPage(SiteImg2DCtrlPage.PageName, qJImageModel, null);
        }

        public void ShowQJImage(QJImageModel model)
        {
            // The callback turns the whole texture into a sprite, fits siteImg inside maxSize, and
            // only then adds the trigger markers.
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + model.imageVo.url, (_texture) =>
            {
                siteImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                siteImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
                ShowTriggerImg(model);
            });
            // Related element images are requested at once, in parallel with the download.
            Singleton<WebGLSiteHelper>.Instance.CreateCorrelationElementImg(model, linkImgParent, qJImgLinkElementItemList);
        }

        public void SetQJImgInfo(QJImageModel model)
        {
            siteImgNameText.text = model.imgName;
            siteImgNoteText.text = model.note;
        }

        public void ShowQJImgInfoFromExcel(QJImageModel model)
        {
            // The lookup uses the "imageExcel" sheet, the current language and the image id as a
            // string.
            ExcelManager.Instance.GetExcelDataByName("imageExcel", GameManager.Instance.lan, model.id.ToString(), FormatExcelData);
        }

        public void FormatExcelData(string data)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(data, (str) =>
            {
                siteImgExcelText.text = str;
            });
        }

        /// <summary>
        /// The list request is made by image id. Only records whose sceneImageId equals that id are
        /// kept, and they are sorted ascending by sort. For example, matching records with sort 3,
        /// 1 and 2 are created in the order 1, 2, 3. OrderBy keeps equal sort values in response
        /// order.
        /// </summary>
        public void CreateViewImage(QJImageModel model)
        {
            NetApiFactory.GetFactor<ViewImageNetApi>().GetList(model.id, res =>
            {
                List<ViewImageBackVO> list = new List<ViewImageBackVO>();
                foreach (var item in res.records)
                {
                    if (item.sceneImageId != model.id) continue;
                    list.Add(item);
                }
                list = list.OrderBy(viewSort => viewSort.sort).ToList();
                foreach (var item in list)
                {
                    // Each view image is a pooled item under viewImgParent, recorded so
                    // ClearCloneImg can unload it.
                    ViewImg viewImg = MonoSingleton<PoolManager>.Instance.LoadItem<ViewImg>(ViewImg.PrefabName);
                    viewImg.transform.SetParent(viewImgParent);
                    showViewImgList.Add(viewImg);
                    viewImg.Init(item, ExhibitionHallConst.RESOURCES_URL + item.url);
                }
            });
        }

        public void ShowTriggerImg(QJImageModel model)
        {
            List<TriggerModel> triggerModelList;
            // Images in the current space read triggers from the live slot controllers. Images in
            // other spaces read them from the saved hall slot data, using parentId.
            if (model.spaceId == GameManager.Instance.currentSpaceId)
            {
                triggerModelList = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id).ConvertAll((item) =>
                {
                    return item.GetModel<TriggerModel>();
                });
            }
            else
            {
                triggerModelList = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.slotData.slotList.FindAll((item) =>
                {
                    return item.parentId == model.id;
                }).ConvertAll((item) =>
                {
                    return item as TriggerModel;
                });
            }
            // Markers are drawn on siteImg and kept in triggerItemList for later unloading.
            foreach (var item in triggerModelList)
            {
                Singleton<WebGLSiteHelper>.Instance.CreateCommodityImg(item, siteImg, triggerItemList);
            }
        }

        /// <summary>
        /// Returns all three kinds of pooled item before deactivating.
        /// </summary>
        public override void Hide()
        {
            ClearCloneTriggerImg();
            ClearCloneImg();
            ClearCloneLinkImg();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Wired to both the close and the return button.
        /// </summary>
        private void OnClose()
        {
            Hide();
            Singleton<WebGLSiteHelper>.Instance.Hide2DPage();
            PageManager.Instance.UnLoadPage(SiteImg2DCtrlPage.PageName);
        }

        private void ClearCloneImg()
        {
            foreach (var item in showViewImgList)
            {
                item.UnLoad();
            }
            showViewImgList.Clear();
        }

        private void ClearCloneLinkImg()
        {
            foreach (var item in qJImgLinkElementItemList)
            {
                item.Unload();
            }
            qJImgLinkElementItemList.Clear();
        }

        void ClearCloneTriggerImg()
        {
            foreach (var item in triggerItemList)
            {
                item.Unload();
            }
            triggerItemList.Clear();
        }
    }
}
