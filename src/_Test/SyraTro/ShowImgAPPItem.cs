/*
 * Shows an element's image in a pooled list, with img assigned in the inspector. Init picks
 * imageUrl or, if that is empty, saleImageUrl, downloads it and fits the texture inside the size
 * img had in Awake. A click unloads and then loads the element sale page with this element's id,
 * and UnLoad clears the sprite and record before pooling.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ShowImgAPPItem : MonoBehaviour
    {

        public ElementBackVO elementBackVO;
        public Image img;
        public static string Name = "Items/ShowImgAPPItem";

        public Vector2 maxVec;

        Button btn;
        public void Awake()
        {
            maxVec = img.GetComponent<RectTransform>().sizeDelta;
            btn = gameObject.GetComponent<Button>();
            btn.onClick.AddListener(ClickElement);
        }

        void ClickElement()
        {
            PageManager.Instance.UnLoadPage(ElementSalePageAPP.PageName);
            PageManager.Instance.LoadPage(ElementSalePageAPP.PageName, elementBackVO.id);
        }
        public void Init(ElementBackVO _elementBackVO)
        {
            elementBackVO = _elementBackVO;
            var url = string.IsNullOrEmpty(elementBackVO.imageUrl) ? elementBackVO.saleImageUrl : elementBackVO.imageUrl;
            url = ExhibitionHallConst.RESOURCES_URL + url;

            QJDownloader.LoadRawAsset<Texture2D>(url, (_texture) =>
            {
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
