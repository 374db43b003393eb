/*
 * Shows the details of one element. Show takes an ElementDetailData and fills in the sale image,
 * the code and name, and the sale text from the "elementSaleExcel" table. It also asks the network
 * API for the element's image list and builds one pooled ShowLargeViewItem per record under
 * detailImgParent. As the list scrolls, the item nearest the scroll view decides which
 * "elementInfoExcel" text is shown. Hide clears the texts, returns every item to the pool, resets
 * the selection and calls the callback that Show stored.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ElementDetailPage : BasePage
    {
        /// <summary>
        /// Empty string when ExhibitionHallTool.IsMobilePlat is true, otherwise the class name.
        /// </summary>
        public static string PageName
        {
            get
            {
                if (ExhibitionHallTool.IsMobilePlat)
                {
                    return "";
                }
                else
                {
                    return nameof(ElementDetailPage);
                }
            }

        }

        public Button closeBtn;

        public Text detailExcelText;

        public Transform detailImgParent;

        public RectTransform detailImgRect;

        public Button backBtn;

        public ScrollRect scrollRect;

        public Image saleImg;

        public RectTransform imageRectTra;

        /// <summary>
        /// Smaller side of the sale image's starting rect, taken in Awake, used as the square bound
        /// that every downloaded sale texture is fitted into.
        /// </summary>
        private float maxSize;

        public Text elementCodeText;

        public Text elementNameText;

        public Text elementSaleExcelText;

        private System.Action<object> onHideAction;

        public ScrollRect scroll;

        /// <summary>
        /// Id of the image whose detail text is on screen; set back to 0 by Hide, so the next
        /// scroll compares against no selection.
        /// </summary>
        private long currentDetailImgId;

        //列表容器
        private  System.Collections.Generic.List<ShowLargeViewItem> showLargeItemList = new  System.Collections.Generic.List<ShowLargeViewItem>();
        private ElementBackVO detailElemnetVo;

        public void Awake()
        {
            detailImgRect = detailImgParent.GetComponent<RectTransform>();
            imageRectTra = saleImg.GetComponent<RectTransform>();

            // Example: a sizeDelta of 400x300 gives maxSize 300.
            maxSize = System.Math.Min(imageRectTra.sizeDelta.x, imageRectTra.sizeDelta.y);

            backBtn.onClick.AddListener(Hide);
            
        }

        public void Start()
        {
            closeBtn.onClick.AddListener(WebGLSiteHelper.Instance.Hide2DPage);
            scroll.onValueChanged.AddListener(OnScroll);
        }

        /// <summary>
        /// Scans every item for the smallest world distance to the scroll view's transform. Items
        /// farther than 10000 are never picked, and the strict comparison keeps the earlier item on
        /// ties. The text is fetched only when the nearest id changes, so scrolling within one item
        /// sends no repeat requests.
        /// </summary>
        private void OnScroll(Vector2 arg0)
        {
            float minDistance = 10000;
            long resultImgId = 0;

            foreach (var item in showLargeItemList) {
              if (minDistance > Vector3.Distance(item.transform.position, scroll.transform.position))
                {
                    resultImgId = item.id;

                    minDistance = Vector3.Distance(item.transform.position, scroll.transform.position);
                } 
            }

            if (resultImgId != currentDetailImgId)
            {
                currentDetailImgId = resultImgId;
                SetElementDetailFromExcel(currentDetailImgId);
            }
        }

        /// <summary>
        /// Items are unloaded before the list is cleared so each one goes back to the pool exactly
        /// once; the callback gets null.
        /// </summary>
        public override void Hide()
        {
            elementCodeText.text = "";
            elementNameText.text = "";
            elementSaleExcelText.text = "";
            detailExcelText.text = "";

            foreach (var item in showLargeItemList)
            {
                item.Unload();
            }
            
            showLargeItemList.Clear();
            currentDetailImgId = 0;

            onHideAction?.Invoke(null);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// args must be an ElementDetailData. Its elementBackVO drives the image, texts and image
        /// list; its elementDetailBackVO names the image to bring to the front.
        /// </summary>
        public override void Show(object args, System.Action<object> action)
        {
            ElementDetailData elementData = args as ElementDetailData;
            ElementBackVO elementVo = elementData.elementBackVO;
            detailElemnetVo = elementData.elementDetailBackVO;

            onHideAction = action;

            SetSaleTexture(elementVo);
            SetElemnetInfoText(elementVo);
            SetSaleInfoFromExcel(elementVo);
            CreateDetailImages(elementVo, detailElemnetVo);

            gameObject.SetActive(true);
        }


        private void CreateDetailImages(ElementBackVO elementVo,ElementBackVO detailElemnetVo)
        {
            // The callback runs when the list arrives and appends items to showLargeItemList. The
            // item whose id matches the detail element is then moved to the first sibling slot and
            // the scrollbar is set to 0. Detail text is not requested here; it comes from
            // OnScroll.
            NetApiFactory.GetFactor<ElementNetApi>().GetElementImgList(elementVo.id,res =>
            {
                foreach (var record in res.records)
                {
                    //生成详情图
                    var imageItem = PoolManager.Instance.LoadItem<ShowLargeViewItem>(ShowLargeViewItem.PrefabName);
                    imageItem.transform.SetParent(detailImgParent);
                    imageItem.Init(ExhibitionHallConst.RESOURCES_URL + record.imageUrl, record.id);

                    showLargeItemList.Add(imageItem);
                }

                var sortList = showLargeItemList.Find(item=> item.id == detailElemnetVo.id);
                sortList.transform.SetAsFirstSibling();

                scroll.verticalScrollbar.value = 0f;
            }
            , 99, 1);
        }

        public void SetSaleTexture(ElementBackVO elementVo)
        {
            string saleImgUrl = ExhibitionHallConst.RESOURCES_URL + elementVo.saleImageUrl;

            // Loads asynchronously. The sprite covers the whole texture with a zero pivot, and the
            // rect is resized by Utils.GetAdaptSize from maxSize and the texture size.
            QJDownloader.LoadRawAsset<Texture2D>(saleImgUrl, (_texture) =>
            {
                var sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                saleImg.sprite = sprite;

                imageRectTra.sizeDelta = Utils.GetAdaptSize(maxSize, maxSize, _texture.width, _texture.height);

            });
        }

        public void SetElemnetInfoText(ElementBackVO elementVo)
        {

            elementCodeText.text = elementVo.code;
            elementNameText.text = elementVo.name;

        }

        public void SetSaleInfoFromExcel(ElementBackVO elementVo)
        {

            string eleId = elementVo.id.ToString();
            // Looks up the row keyed by the element id in the current language; ShowSaleExcelText
            // formats it into elementSaleExcelText.
            ExcelManager.Instance.GetExcelDataByName("elementSaleExcel", GameManager.Instance.lan,  eleId, ShowSaleExcelText);

        }

        private void ShowSaleExcelText(string excelData)
        {
            WebGLSiteHelper.Instance.FormatExcelData(excelData, (str) => elementSaleExcelText.text = str);
        }

        private void ShowDetailExcelText(string excelData)
        {
            WebGLSiteHelper.Instance.FormatExcelData(excelData, (str) => detailExcelText.text = str);
        }

        /// <summary>
        /// Same lookup as the sale text, but in "elementInfoExcel", keyed by an image id from
        /// OnScroll.
        /// </summary>
        public void SetElementDetailFromExcel(long id)
        {
            Debug.Log(id);
            ExcelManager.Instance.GetExcelDataByName("elementInfoExcel", GameManager.Instance.lan,  id.ToString(), ShowDetailExcelText);

        }
    }
    /// <summary>
    /// Argument bundle pairing an element with a TriggerSlotController.
    /// </summary>
    public class ElementSalePageData
    {
        public ElementBackVO backVO;
        public TriggerSlotController triggerCtrl;
        public ElementSalePageData(ElementBackVO backVO, TriggerSlotController triggerCtrl)
        {
            this.backVO = backVO;
            this.triggerCtrl = triggerCtrl;
        }
    }
}
