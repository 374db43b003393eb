/*
 * Shows one hidden image chosen by id. Show requests its record, then fills the name and note,
 * loads the picture fitted to the box's original size and adds one pooled sale picture for each
 * linked element as that element's reply arrives. A separate spreadsheet lookup by the same id
 * fills the info text. Hide clears the texts and sprite and unloads the pooled pictures; the
 * action passed to Show is neither stored nor called.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class HideImgPage: BasePage
    {
        public static string PageName
        {
            get
            {
                if (ExhibitionHallTool.IsMobilePlat)
                    return "HideImage2DpageAPP";
                else
                    return "HideImgPage";
            }
        }
        
        public Button closeBtn;
        public Image hideImg;
        public Text imgNameText;
        public Text imgNoteText;
        public Text excelInfoText;
        public Transform elementSaleImgParent; //元件发售图父节点
        List<ElementSaleImg> saleImgList = new List<ElementSaleImg>();
        private Vector2 maxSize;//图片原始最大尺寸
        
        private void Awake()
        {
            maxSize = hideImg.rectTransform.sizeDelta;
            closeBtn.onClick.AddListener(Hide);
        }

        public override void Hide()
        {
            imgNameText.text = "";
            imgNoteText.text = "";
            excelInfoText.text = "";
            gameObject.SetActive(false);
            hideImg.sprite = null;
            foreach (var t in saleImgList)
            {
                t.UnLoad();
            }
            saleImgList.Clear();
            
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            // args must be a boxed long; any other boxed type, such as an int, makes this unboxing
            // throw InvalidCastException.
            long imgId = (long)args;
            NetApiFactory.GetFactor<HideImageNetApi>().GetItem(imgId,hideImgBackVo=> {
                // Leftover pictures are released when the record arrives, not when Show starts, so
                // the previous image's pictures stay until then.
                foreach (var t in saleImgList)
                {
                    t.UnLoad();
                }
                saleImgList.Clear();
                imgNameText.text = hideImgBackVo.name;
                imgNoteText.text = hideImgBackVo.note;
                QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL+hideImgBackVo.url, (_texture) =>
                {        
                    hideImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                    hideImg.rectTransform.sizeDelta =
                        Utils.GetAdaptSize(maxSize.x,maxSize.y, _texture.width, _texture.height);
                });
                foreach (var item in hideImgBackVo.elementIds)
                {
                    // Element ids come as strings; a non-numeric entry makes long.Parse throw, and
                    // the remaining ids are not requested.
                    long elementId = long.Parse(item);
                    NetApiFactory.GetFactor<ElementNetApi>().GetItem(elementId,"",vo=>
                    {
                        // Pictures are created inside the reply callbacks, so they are added in
                        // the order the replies arrive.
                        GenerateElementSaleImg(vo);
                    });
                }
            });
            // This lookup starts at once and does not wait for the record request.
            ExcelManager.Instance.GetExcelDataByName("hiddenImageExcel",GameManager.Instance.lan,imgId.ToString(), FormatLinkImgExcelData);
        }

        public void FormatLinkImgExcelData(string data)
        {
            Singleton<WebGLSiteHelper>.Instance.FormatExcelData(data, (str) => { 
                excelInfoText.text = str;
            });
        }
        
        /// <summary>
        /// 生成元件图
        /// </summary>
        /// <param name="elmentVo"></param>
        private void GenerateElementSaleImg(ElementBackVO elmentVo)
        {
            var saleImg = MonoSingleton<PoolManager>.Instance
                .LoadItem<ElementSaleImg>(ElementSaleImg.Name);
            saleImg.transform.SetParent(elementSaleImgParent);
            saleImg.Init(elmentVo);
            saleImgList.Add(saleImg);
        }
    }
}
