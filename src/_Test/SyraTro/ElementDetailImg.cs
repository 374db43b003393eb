/*
 * Shows one detail image of an element as a pooled, clickable item. Init keeps the clicked element
 * and its main element and downloads imageUrl; clicking opens ElementDetailPage with both records
 * wrapped in ElementDetailData.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ElementDetailImg:MonoBehaviour
    {
        public static string Name = "Items/ElementDetailImg";
        private ElementBackVO elementVo;
        private ElementBackVO elementVoMain;
        public Image img;
        /// <summary>
        /// Taken from this object's own RectTransform, not from img, and used as the bound for the
        /// image size.
        /// </summary>
        private Vector2 maxSize;
        private void Awake()
        {
	        maxSize = GetComponent<RectTransform>().sizeDelta;
	        img.GetComponent<Button>().onClick.AddListener(OnClick);
        }
        /// <summary>
        /// Downloads from RESOURCES_URL plus imageUrl; the texture is applied only if elementVo
        /// still refers to this call's record.
        /// </summary>
        public void Init(ElementBackVO _element, ElementBackVO _elementMain)
        {
	        elementVo = _element;
	        elementVoMain = _elementMain;
	        QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + elementVo.imageUrl, _texture =>
	        {
		        // A late reply for an earlier Init of this pooled item is dropped.
		        if (elementVo != _element)
		        {
			        return;
		        }
		        img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
		        img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
	        });
        }

        /// <summary>
        /// The main record goes first and this image's record second, matching ElementDetailData's
        /// constructor order.
        /// </summary>
        public void OnClick()
        {
	        ElementDetailData obj = new ElementDetailData(elementVoMain,elementVo);
	        PageManager.Instance.LoadPage(ElementDetailPage.PageName,obj );
        }


        /// <summary>
        /// Hands the object back to the pool, then clears the sprite.
        /// </summary>
        public void UnLoad()
        {
	        PoolManager.Instance.UnLoadItem(gameObject,true);
	        img.sprite = null;
        }
    }
}
