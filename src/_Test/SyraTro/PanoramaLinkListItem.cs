/*
 * Shows one link of a panorama's link list as a thumbnail. Init stores the link record and the
 * select callback, greys the image and blocks clicks, then fetches the linked panorama record and
 * downloads its image, writing progress into processText. When the texture arrives for the
 * still-current link, the image turns white, takes the texture and is fitted into 500 by 280. A
 * click passes the item to the callback; Select and UnSelect only toggle the highlight.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 全景图中间链接列表
    /// </summary>
    public class PanoramaLinkListItem : MonoBehaviour, IPointerClickHandler
    {
        public static string PrefabName = "Items/PanoramaLinkListItem";

        RawImage rawImg;
        PanoramaLinkBackVO backVO;
        PanoramaBackVO panoramaBackVO;

        public Image selectImg;

        Action<PanoramaLinkListItem> onSelect;

        bool canClick;

        public Text processText;


        private void Awake()
        {
            rawImg = transform.Find("RawImage").GetComponent<RawImage>();
        }

        public PanoramaLinkBackVO BackVO { get { return backVO; } }
        /// <summary>
        /// Null if no texture is set or the texture is not a Texture2D.
        /// </summary>
        public Texture2D GetTexture2d { get { return rawImg.texture as Texture2D; } }

        public void Init(PanoramaLinkBackVO backVO, Action<PanoramaLinkListItem> onSelect)
        {
            canClick = false;
            this.backVO = backVO;
            this.onSelect = onSelect;
            rawImg.color = Color.gray;
            NetApiFactory.GetFactor<PanoramaNetApi>().GetItem(this.backVO.linkPanoramaImageId, panoramaBackVO =>
             {
                 this.panoramaBackVO = panoramaBackVO;
                 string url = ExhibitionHallConst.RESOURCES_URL + this.panoramaBackVO.url;
                 Debug.Log(url);
                 QJDownloader.LoadRawAsset<Texture2D>(url, texture =>
                 {
                     // backVO here is the Init parameter and this.backVO the current one, so a
                     // reply for an earlier Init of this pooled item is dropped.
                     if (this.backVO != backVO) return;
                     //图片大小
                     canClick = true;
                     rawImg.color = Color.white;
                     rawImg.texture = texture;
                     rawImg.rectTransform.sizeDelta = Utils.GetAdaptSize(500, 280, texture.width, texture.height);
                 },
                 null,
                 process=> {
                     // One decimal place, e.g. 0.456 is shown as "0.5".
                     processText.text = process.ToString("f1");
                 });
             });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            onSelect?.Invoke(this);
        }

        public void UnLoadItem()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }

        public void Select()
        {
            selectImg.gameObject.SetActive(true);
        }

        public void UnSelect()
        {
            selectImg.gameObject.SetActive(false);
        }
    }
}
