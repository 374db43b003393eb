/*
 * Shows an element's image as a button in a pooled list. Init downloads the element image, or the
 * sale image when imageUrl is empty, and fits it inside the size the Image had in Awake. A click
 * reopens the element sale page for this element, and UnLoad clears the sprite and record and
 * returns the object to the pool.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ShowElementImgAPPItem : MonoBehaviour
    {

        public ElementBackVO elementBackVO;
        Image img;
        public static string Name = "Items/ShowElementImgAPPItem";

        public Vector2 maxVec;

        Button btn;
        public void Awake()
        {
            img = gameObject.GetComponent<Image>();
            maxVec = img.GetComponent<RectTransform>().sizeDelta;
            btn = gameObject.GetComponent<Button>();
            btn.onClick.AddListener(ClickElement);

        }

        void ClickElement()
        {
            long id = elementBackVO.id; // the unload below pools this item and clears elementBackVO
            PageManager.Instance.UnLoadPage(ElementSalePageAPP.PageName);
            PageManager.Instance.LoadPage(ElementSalePageAPP.PageName, id);
        }
        public void Init(ElementBackVO _elementBackVO)
        {
            elementBackVO = _elementBackVO;
            // imageUrl takes priority; saleImageUrl is used only when imageUrl is null or empty.
            var url = string.IsNullOrEmpty(elementBackVO.imageUrl) ? elementBackVO.saleImageUrl : elementBackVO.imageUrl;
            url = ExhibitionHallConst.RESOURCES_URL + url;

            QJDownloader.LoadRawAsset<Texture2D>(url, (_texture) =>
            {
                // this == null uses Unity's check for a destroyed object, so a reply for an item
                // that was destroyed or given another element is dropped.
                if (this == null || elementBackVO != _elementBackVO) return;
                img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxVec.x, maxVec.y, _texture.width, _texture.height);
            });
        }

        public void UnLoad()
        {
            img.sprite = null;
            elementBackVO = null;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }

    }
}
