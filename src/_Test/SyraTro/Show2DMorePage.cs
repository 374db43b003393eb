/*
 * Shows one scene image as a 2D page, together with its name, its note, its spreadsheet text,
 * related element images, trigger markers drawn over the image, and a sale image for each trigger
 * that names an element. Show first returns the pooled items left from the previous image, then
 * starts every load. The image download, the spreadsheet lookup and the element requests all
 * finish through callbacks, so the panels fill in as their data arrives. Trigger markers wait for
 * the texture because they are placed on siteImg after it has been resized. Closing hides the page
 * and unloads the control page that Show opened.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using FENVALIX.ExhibitionHall;
    using FENVALIX.Common;

    public class Show2DMorePage : BasePage
    {
        /// <summary>
        /// The name depends on the platform check; off mobile it is "Show2DMorePage".
        /// </summary>
        public static string PageName { get {
                if (ExhibitionHallTool.IsMobilePlat) {
                    return "";
                }
                return "Show2DMorePage";
            }
        }
        public Button closeBtn;
        public Button returnBtn;
        public Transform saleImgParent;
        public Transform linkImgParent;

        /// <summary>
        /// The three lists hold pooled items spawned for the current image, so the matching
        /// ClearClone method can hand each one back on the next Show or on Hide.
        /// </summary>
        private List<ElementSaleImgItem> showElementSaleImgList = new List<ElementSaleImgItem>();
        private List<TriggerImageItem> triggerItemList = new List<TriggerImageItem>();
        private List<ElementItem> qJImgLinkElementItemList = new List<ElementItem>();

        public Image siteImg;
        /// <summary>
        /// The image's designed size, read once in Awake and used as the bounding box for every
        /// downloaded texture.
        /// </summary>
        private Vector2 maxSize;
        public Text siteImgNameText;
        public Text siteImgNoteText;
        public Text siteImgExcelText;

        private void Awake()
        {
            // Read before any download, because ShowSiteImage overwrites sizeDelta; reading it
            // later would give the previous image's fitted size instead of the designed box.
            maxSize = siteImg.rectTransform.sizeDelta;
            closeBtn.onClick.AddListener(OnClose);
            returnBtn.onClick.AddListener(OnClose);
        }

        public override void Show(object args, System.Action<object> action)
        {
            // Clearing here returns the previous image's items even when Show is called again
            // without Hide in between.
            ClearCloneImg();
            ClearCloneLinkImg();
            ClearCloneTriggerImg();
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
            // Callers pass a QJImageModel, and every call below reads its members directly.
            QJImageModel qJImageModel = args as QJImageModel;
            ShowSiteImage(qJImageModel);
            SetQJImgInfo(qJImageModel);
            ShowQJImgInfoFromExcel(qJImageModel);
            ShowUnitSaleImg(qJImageModel);
            gameObject.SetActive(true);
            // The control page gets the same model so it can find this image's position among the
            // images of its space.
            PageManager.Instance.LoadPage(SiteImg2DCtrlPage.PageName, qJImageModel, null);
        }

        public void ShowSiteImage(QJImageModel model)
        {
            // The callback builds a sprite over the whole texture and fits siteImg into maxSize
            // through Utils.GetAdaptSize, using the texture's width and height.
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + model.imageVo.url, (_texture) =>
            {
                siteImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                siteImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
                // Markers are created only after the resize, because CreateCommodityImg receives
                // siteImg and its final size.
                ShowTriggerImg(model);
            });
            // Related element images do not depend on the texture, so they are requested without
            // waiting for the download.
            Singleton<WebGLSiteHelper>.Instance.CreateCorrelationElementImg(model, linkImgParent, qJImgLinkElementItemList);
        }

        public void SetQJImgInfo(QJImageModel model)
        {
            siteImgNameText.text = model.imgName;
            siteImgNoteText.text = model.note;
        }

        public void ShowQJImgInfoFromExcel(QJImageModel model)
        {
            // The row is looked up in the "imageExcel" sheet by the current language and the image
            // id as text; FormatQJImageExcelInfo receives the result.
            ExcelManager.Instance.GetExcelDataByName("imageExcel", GameManager.Instance.lan, model.id.ToString(), FormatQJImageExcelInfo);
        }

        public void FormatQJImageExcelInfo(string data)
        {
            // The formatted text reaches the label only through the helper's callback.
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(data, (str) =>
            {
                siteImgExcelText.text = str;
            });
        }

        private void ShowUnitSaleImg(QJImageModel model)
        {
            // Takes the live trigger slot controllers whose parent is this image and requests a
            // sale image for each one.
            List<TriggerSlotController> triggerSlotControllerList = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id);
            foreach (var item in triggerSlotControllerList)
            {
                MoreCommodity(item.GetModel<TriggerModel>());
            }
        }

        void MoreCommodity(TriggerModel triggerModel)
        {
            // A trigger with elementId 0 names no element, so it gets no sale image.
            if (triggerModel.elementId == 0) {
                return;
            }
            // 获取元素信息
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(triggerModel.elementId,
                GameManager.Instance.currency.code, (res) =>
                {
                    // 加载元素图片
                    ElementSaleImgItem elementSaleImgItem  = MonoSingleton<PoolManager>.Instance.LoadItem<ElementSaleImgItem>(ElementSaleImgItem.Name);
                    // Each response adds one pooled item under saleImgParent and records it, so
                    // that ClearCloneImg can unload it later.
                    elementSaleImgItem.transform.SetParent(saleImgParent);
                    showElementSaleImgList.Add(elementSaleImgItem);
                    elementSaleImgItem.Init(res, ExhibitionHallConst.RESOURCES_URL + res.saleImageUrl);
                });
        }

        /// <summary>
        /// Both buttons lead here, so close and return behave the same.
        /// </summary>
        private void OnClose()
        {
            Hide();
            Singleton<WebGLSiteHelper>.Instance.Hide2DPage();
            PageManager.Instance.UnLoadPage(SiteImg2DCtrlPage.PageName);
        }

        /// <summary>
        /// Hide empties all three item lists before it deactivates the page.
        /// </summary>
        public override void Hide()
        {
            ClearCloneImg();
            ClearCloneLinkImg();
            ClearCloneTriggerImg();
            gameObject.SetActive(false);
        }

        public void ClearCloneImg()
        {
            foreach (var item in showElementSaleImgList)
            {
                item.UnLoad();
            }
            showElementSaleImgList.Clear();
        }

        private void ClearCloneLinkImg()
        {
            foreach (var item in qJImgLinkElementItemList)
            {
                item.Unload();
            }
            qJImgLinkElementItemList.Clear();
        }

        public void ClearCloneTriggerImg()
        {
            foreach (var item in triggerItemList)
            {
                item.Unload();
            }
            triggerItemList.Clear();
        }
        public void ShowTriggerImg(QJImageModel model)
        {
            List<TriggerModel> triggerModelList;
            // For an image in the current space, triggers come from the live slot controllers. For
            // an image in any other space, they come from the saved hall slot data, filtered by
            // parentId equal to the image id.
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
            // Each trigger marker is created on siteImg and collected in triggerItemList.
            foreach (var item in triggerModelList)
            {
                Singleton<WebGLSiteHelper>.Instance.CreateCommodityImg(item, siteImg, triggerItemList);
            }
        }
    }
}
