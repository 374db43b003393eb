/*
 * Shows a product page for one element: the main picture fitted to the image box's original size,
 * its detail pictures, its linked elements and text from two spreadsheets. Show first releases
 * pooled items left from an earlier call, then starts several requests whose callbacks each fill
 * their own part of the page. The two spreadsheet callbacks share excelInfoText, and each rebuilds
 * it from both cached strings. Hide clears the texts, unloads every pooled item and then calls the
 * action that Show stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using Rect = UnityEngine.Rect;

namespace _Test.SyraTro
{
    public class ElementSalePage: BasePage
    {
        public static string PageName
        {
            get
            {
                if (ExhibitionHallTool.IsMobilePlat)
                    return "";
                else
                    return "ElementSalePage";
            }
        }

        public Button closeBtn;
        public Button backBtn;
        public Image saleImg;
        public Text imgNameText;
        public Text imgNoteText;
        public Text excelInfoText;
        public Transform elementDetailImgParent; //元件图片父节点
        public Transform linkImgParent; //关联元件图父节点
        private Vector2 maxSize;//图片原始最大尺寸

        private Action<object> onHideAction;
        List<ElementDetailImg> saleImgList = new List<ElementDetailImg>();
        List<TriggerImageItem> triggerItemList = new List<TriggerImageItem>();
        private List<ElementItem> elementLinkElementItemList = new List<ElementItem>();//关联元件图列表
        private String elementExcelDataStr;
        private String saleExcelDataStr;
        
        private void Awake()
        {
            // The size set in the editor is captured once, before any picture changes sizeDelta,
            // so every later picture is fitted to the original box and not to the previous
            // picture's size.
            maxSize = saleImg.rectTransform.sizeDelta;
            // Close hides the whole 2D page through the helper, while back only runs Hide, which
            // also fires onHideAction.
            closeBtn.onClick.AddListener(Singleton<WebGLSiteHelper>.Instance.Hide2DPage);
            backBtn.onClick.AddListener(Hide);
        }
        
        public override void Hide()
        {
            imgNameText.text = "";
            imgNoteText.text = "";
            excelInfoText.text = "";
            gameObject.SetActive(false);
            // Dropping the sprite and unloading the detail pictures here matches what
            // ClearCloneImg does; the next two calls release the hot-zone items and the
            // linked-element items.
            saleImg.sprite = null;
            foreach (var t in saleImgList)
            {
                t.UnLoad();
            }
            saleImgList.Clear();
            ClearCloneTriggerImg();
            ClearCloneLinkImg();
            
            // The action stays set after it is called, so a second Hide without a new Show calls
            // it again with null.
            onHideAction?.Invoke(null);
        }

        public override void Show(object args, Action<object> action)
        {
            // Both lists are emptied before they are refilled, so a Show without a Hide in between
            // does not keep the previous element's items; detail pictures are cleared inside
            // GenerateElementSaleImg.
            ClearCloneLinkImg();
            ClearCloneTriggerImg();
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);

            onHideAction = action;
            // args must be an ElementSalePageData with a backVO, or the next line throws.
            ElementSalePageData data = args as ElementSalePageData;
            ElementBackVO defaultElementVo = data.backVO;
            imgNameText.text = defaultElementVo.name;
            imgNoteText.text = defaultElementVo.code;
            // The sale image is preferred; imageUrl is used only when saleImageUrl is null or
            // empty.
            string imgUrl = defaultElementVo.saleImageUrl;
            if (string.IsNullOrEmpty(imgUrl))
                imgUrl = defaultElementVo.imageUrl;
            gameObject.SetActive(true);
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + imgUrl, (_texture) =>
            {        
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                saleImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                saleImg.rectTransform.sizeDelta =
                    Utils.GetAdaptSize(maxSize.x,maxSize.y, _texture.width, _texture.height);
                // Hot-zone items are created only when a trigger controller was passed, and only
                // after the sprite is set; they go into triggerItemList so ClearCloneTriggerImg
                // can release them.
                if (data.triggerCtrl == null)
                    return;
                Singleton<WebGLSiteHelper>.Instance.CreateCommodityImg(data.triggerCtrl.GetModel<TriggerModel>(), saleImg, triggerItemList);
            });
            // These four calls each start their own request; apart from the two spreadsheet
            // lookups, their callbacks fill separate parts of the page.
            GenerateElementSaleImg(defaultElementVo);
            GetSaleExcelInfo(defaultElementVo);
            GetElementExcelInfo(defaultElementVo);  
            CreateCorrelationElementImg(defaultElementVo);
        }

        
        /// <summary>
        /// 创建关联元件图片
        /// </summary>
        /// <param name="elementVo"></param>
        public void CreateCorrelationElementImg(ElementBackVO elementVo)
        {
            // A null list means no linked elements, and an empty list adds nothing.
            if (elementVo.linkElementIds == null)
                return;
            
            foreach (var id in elementVo.linkElementIds)
            {
                // Each pooled item is parented before its data arrives, so the items stay in
                // linkElementIds order whatever order the replies come in.
                var linkElement = MonoSingleton<PoolManager>.Instance.LoadItem<ElementItem>(ElementItem.PrefabName);
                linkElement.transform.SetParent(linkImgParent);
                elementLinkElementItemList.Add(linkElement);
                // Each foreach pass has its own id and linkElement, so every callback fills the
                // item made for its own id.
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(id, GameManager.Instance.currency.code,vo =>
                {
                    string url;
                    // Unlike the main picture, here imageUrl is preferred and saleImageUrl is the
                    // fallback.
                    if (String.IsNullOrEmpty(vo.imageUrl))
                        url = vo.saleImageUrl;
                    else
                        url = vo.imageUrl;
                    linkElement.Init(ExhibitionHallConst.RESOURCES_URL + url, id, vo);
                });
            }
        }

        /// <summary>
        /// 获取当前商品图的Excel信息
        /// </summary>
        /// <param name="elementVo"></param>
        public void GetSaleExcelInfo(ElementBackVO elementVo)
        {
            // Looks up the row keyed by the element id in the current language and passes it to
            // FormatSaleExcelData.
            ExcelManager.Instance.GetExcelDataByName("elementSaleExcel", GameManager.Instance.lan, elementVo.id.ToString(),FormatSaleExcelData);
        }

        public void FormatSaleExcelData(string data)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(data, (str) => { 
                saleExcelDataStr = str;
                // Whichever spreadsheet reply arrives second shows both texts; before that the
                // other string is null and concatenates as empty, so a sale text "A" arriving
                // first shows "A\n".
                excelInfoText.text = saleExcelDataStr + "\n" + elementExcelDataStr;
            });
        }
        
        /// <summary>
        /// 获取元件相关Excel信息
        /// </summary>
        /// <param name="elementVo"></param>
        public void GetElementExcelInfo(ElementBackVO elementVo)
        {
            ExcelManager.Instance.GetExcelDataByName("elementExcel", GameManager.Instance.lan,elementVo.id.ToString(),FormatElementExcelData);
        }

        public void FormatElementExcelData(string data)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(data, (str) => { 
                elementExcelDataStr = str;
                // Same shared layout as the sale formatter, with the element text after the line
                // break.
                excelInfoText.text = saleExcelDataStr + "\n" + elementExcelDataStr;
            });
        }
        
        /// <summary>
        /// 生成元件图
        /// </summary>
        /// <param name="elmentVo"></param>
        private void GenerateElementSaleImg(ElementBackVO elmentVo)
        {
            // Releases the previous element's detail pictures before the new list is requested.
            ClearCloneImg();
            NetApiFactory.GetFactor<ElementNetApi>().GetElementImgList(elmentVo.id,res =>
            {
                // Each record gets one pooled ElementDetailImg, parented in record order and
                // initialised with both the record and the element.
                foreach (var _item in res.records)
                {
                    var detailImg = MonoSingleton<PoolManager>.Instance
                        .LoadItem<ElementDetailImg>(ElementDetailImg.Name);
                    detailImg.transform.SetParent(elementDetailImgParent);
                    detailImg.Init(_item, elmentVo);
                    saleImgList.Add(detailImg);
                }
            },99,1);
        }

        /// <summary>
        /// 清除商品图热区图片缓存
        /// </summary>
        public void ClearCloneTriggerImg()
        {
            // Unloads each hot-zone item and empties the list; Show and Hide both call this.
            foreach (var item in triggerItemList)
            {
                item.Unload();
            }
            triggerItemList.Clear();
        }
        
        /// <summary>
        /// 清除元件照片
        /// </summary>
        private void ClearCloneImg()
        {
            foreach (var item in saleImgList)
            {
                item.UnLoad();
            }
            saleImgList.Clear();
        }
        /// <summary>
        /// 清除关联元件图列表
        /// </summary>
        private void ClearCloneLinkImg()
        {
            // Unloads each linked-element item and empties the list, so the next Show starts with
            // none.
            foreach (var item in elementLinkElementItemList)
            {
                item.Unload();
            }
            elementLinkElementItemList.Clear();
        }
    }
}
