/*
 * Shows one image for an element as a pooled, clickable item, loading from a URL the caller
 * supplies; clicking opens ElementSalePage for that element.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ElementSaleImgItem:MonoBehaviour
    {
        public static string Name = "Items/ElementSaleImgItem";

        public Image img;
        /// <summary>
        /// Size of this object's RectTransform when Awake runs, used as the bound for the loaded
        /// image.
        /// </summary>
        private Vector2 maxSize;

        private ElementBackVO backVO;

        public void Awake()
        {
	        maxSize = GetComponent<RectTransform>().sizeDelta;
	        img.GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
	        PageManager.Instance.LoadPage(ElementSalePage.PageName, new ElementSalePageData(backVO,null));
        }

        /// <summary>
        /// The url is used as given, with no RESOURCES_URL prefix; the texture is dropped if backVO
        /// changed before it arrived.
        /// </summary>
        public void Init(ElementBackVO _backVo, string url)
        {
	        backVO = _backVo;
	        QJDownloader.LoadRawAsset<Texture2D>(url, _texture =>
	        {
		        if (backVO != _backVo) return;
		        img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
		        img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
	        });
        }

        /// <summary>
        /// Returns the object to the pool, then clears the sprite.
        /// </summary>
        public void UnLoad()
        {
	        PoolManager.Instance.UnLoadItem(gameObject,true);
	        img.sprite = null;
        }
    }
}
