/*
 * Shows details of a scene image and a scrollable list of its view images. Show finds the scene
 * image model by backVo.sceneImageId, from a live slot controller if one exists and otherwise from
 * the stored slot list. It then fills the main picture, its texts and spreadsheet text, the
 * spreadsheet text for the shown view image, and the view image list. Scrolling finds the list
 * item nearest the scroll view's own position and reloads the view spreadsheet text when that item
 * changes.
 */
using System.Collections.Generic;
using System.Linq;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ViewImgPage : BasePage
    {
        public static string PageName
        {
            get
            {
                // On mobile platforms the page name is an empty string.
                if (ExhibitionHallTool.IsMobilePlat)
                {
                    return "";
                }

                return "ViewImgPage";
            }
        }

        private ViewImageBackVO backVo;
        public Button closeBtn;
        public Text viewImgExcelText;
        public Transform viewImgParent;
        #region 原图详情
        public RectTransform imageRectTra;
        /// <summary>
        /// The smaller side of the image's initial size; SetSiteImg fits each texture within a
        /// square of this size.
        /// </summary>
        private float maxSize;
        public Image siteImg;
        public Text noteText;
        public Text mameText;
        public Text siteImgExcelText;
        #endregion

        private List<ShowLargeViewItem> showLargeItemList = new List<ShowLargeViewItem>();
        public Button backBtn;
        public ScrollRect scroll;
        /// <summary>
        /// Id of the view image whose text the scroll logic last loaded; it is 0 after Hide, and
        /// Show does not set it, so the first scroll event reloads text for the nearest item.
        /// </summary>
        private long currentViewImgId;

        public void Awake()
        {
            imageRectTra = siteImg.GetComponent<RectTransform>();
            maxSize = Math.Min(imageRectTra.sizeDelta.x, imageRectTra.sizeDelta.y);
            backBtn.onClick.AddListener(Hide);
            closeBtn.onClick.AddListener(Singleton<WebGLSiteHelper>.Instance.Hide2DPage);
            scroll.onValueChanged.AddListener(OnScroll);
        }

        private void OnScroll(Vector2 arg0)
        {
            // Items farther than 10000 units from the scroll view are never chosen; if none
            // qualify, curId stays 0, which still counts as a change when another id was current.
            float curposDelta = 10000;
            long curId = 0;
            foreach (var item in showLargeItemList)
            {
                if (curposDelta > Vector3.Distance(item.transform.position, scroll.transform.position))
                {
                    curId = item.id;
                    curposDelta = Vector3.Distance(item.transform.position, scroll.transform.position);
                }
            }

            if (curId != currentViewImgId)
            {
                currentViewImgId = curId;
                SetViewImgExcel(currentViewImgId);
            }
        }

        public override void Hide()
        {
            noteText.text = "";
            mameText.text = "";
            siteImgExcelText.text = "";
            viewImgExcelText.text = "";
            foreach (var item in showLargeItemList)
            {
                item.Unload();
            }

            showLargeItemList.Clear();
            currentViewImgId = 0;
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            backVo = args as ViewImageBackVO;
            var qjImgCtrl = SlotManager.Instance.GetSlotController<QJImageSlotController>(backVo.sceneImageId);
            QJImageModel model = null;
            if (qjImgCtrl != null)
            {
                model = qjImgCtrl.GetModel<QJImageModel>();
            }
            else
            {
                // Without a live controller, the model is looked up by id in the loaded hall data
                // and cast to QJImageModel.
                model = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.slotData.slotList.Find(slot => slot.id == backVo.sceneImageId) as QJImageModel;
            }
            SetSiteImg(model);
            SetSiteImgInfo(model);
            SetSiteImgExcel(model);
            SetViewImgExcel(backVo.id);
            CreateViewImages(model);
            gameObject.SetActive(true);
        }

        private void CreateViewImages(QJImageModel qjImgModel)
        {
            NetApiFactory.GetFactor<ViewImageNetApi>().GetList(qjImgModel.id, res =>
            {
                List<ViewImageBackVO> viewImageBackVos = new List<ViewImageBackVO>();
                foreach (var view in res.records)
                {
                    // Only records whose sceneImageId matches this scene image are kept.
                    if (view.sceneImageId == qjImgModel.id)
                    {
                        viewImageBackVos.Add(view);
                    }
                }

                // OrderBy is stable, so records with equal sort keep the server's order; sort
                // values 3, 1, 2 become 1, 2, 3, and if the shown image has sort 2 the lines below
                // move it first to give 2, 1, 3.
                viewImageBackVos = viewImageBackVos.OrderBy(viewSort => viewSort.sort).ToList();
                foreach (var viewImgBackVo in viewImageBackVos)
                {
                    var imgItem = MonoSingleton<PoolManager>.Instance.LoadItem<ShowLargeViewItem>(ShowLargeViewItem.PrefabName);
                    imgItem.transform.SetParent(viewImgParent);
                    showLargeItemList.Add(imgItem);
                    // The url is prefixed with RESOURCES_URL to form the download address, and the
                    // record id is kept on the item for OnScroll.
                    imgItem.Init(ExhibitionHallConst.RESOURCES_URL + viewImgBackVo.url, viewImgBackVo.id);
                }
                // The image that opened the page is moved to the top of the list, and the
                // scrollbar value is then reset to 0.
                showLargeItemList.Find(item => item.id == backVo.id).transform.SetAsFirstSibling();
                scroll.verticalScrollbar.value = 0;
            });
        }

        public void SetSiteImg(QJImageModel qjImgModel)
        {
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + qjImgModel.imageVo.url,
                _texture =>
                {
                    siteImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height),
                        Vector2.zero);
                    // The sprite spans the whole texture with its pivot at the bottom-left corner,
                    // and its displayed size comes from Utils.GetAdaptSize bounded by maxSize in
                    // both directions.
                    siteImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize, maxSize, _texture.width, _texture.height);
                });
        }

        public void SetSiteImgInfo(QJImageModel qjImgModel)
        {
            noteText.text = qjImgModel.note;
            mameText.text = qjImgModel.imgName;
        }
        public void SetSiteImgExcel(QJImageModel qjImgModel)
        {
            string id = qjImgModel.id.ToString();
            // Text is looked up by sheet name, current language and image id, and comes back
            // through the private overload below, which formats it into siteImgExcelText.
            ExcelManager.Instance.GetExcelDataByName("imageExcel", GameManager.Instance.lan, id, SetSiteImgExcel);
        }

        private void SetSiteImgExcel(string excelData)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(excelData, (str) =>
            {
                siteImgExcelText.text = str;
            });
        }

        public void SetViewImgExcel(long viewImgId)
        {
            ExcelManager.Instance.GetExcelDataByName("viewExcel", GameManager.Instance.lan, viewImgId.ToString(), ShowDetailExcelText);
        }

        private void ShowDetailExcelText(string excelData)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(excelData, (str) =>
            {
                viewImgExcelText.text = str;
            });
        }
    }
}
