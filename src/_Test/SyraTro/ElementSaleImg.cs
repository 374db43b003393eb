/*
 * Shows an element's sale image as a pooled, clickable item; clicking opens ElementSalePage for
 * that element.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ElementSaleImg:MonoBehaviour
    {
        public static string Name = "Items/ElementSaleImg";
        private ElementBackVO elementVo;

        public Image img;
        private Vector2 maxSize;

        private void Awake()
        {
	        maxSize = GetComponent<RectTransform>().sizeDelta;
	        img.GetComponent<Button>().onClick.AddListener(OnClick);
        }
        /// <summary>
        /// Loads RESOURCES_URL plus saleImageUrl and applies it only if elementVo is still the
        /// record passed in, sizing it within the root's original size.
        /// </summary>
        public void Init(ElementBackVO _element)
        {
	        elementVo = _element;
	        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + elementVo.saleImageUrl, _texture =>
	        {
		        if (elementVo != _element) return;
		        img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
		        img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
	        });
        }

        /// <summary>
        /// The page data carries the element and null as its second value.
        /// </summary>
        public void OnClick()
        {
	        PageManager.Instance.LoadPage(ElementSalePage.PageName, new ElementSalePageData(elementVo,null));
        }


        /// <summary>
        /// Returns the object to the pool and then clears the sprite.
        /// </summary>
        public void UnLoad()
        {
	        PoolManager.Instance.UnLoadItem(gameObject,true);
	        img.sprite = null;
        }
    }
}
