/*
 * Pooled list item that shows an element's image and opens the element sale page when clicked.
 * Init stores the id and ElementBackVO and starts a download, and a version counter lets only the
 * latest Init's reply set the sprite. Unload clears the data, bumps the counter and hands the
 * object back to PoolManager.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ElementItem : MonoBehaviour
    {
        public static string PrefabName = "Items/ElementItem";
        public Image childrenImg;

        public long id;

        public ElementBackVO backVo;

        private float maxSize = 900;

        Button btn;
        /// <summary>
        /// Bumped by each Init and by Unload; a download reply is applied only while its captured
        /// value still matches.
        /// </summary>
        private int loadVersion;
        private void Start()
        {
            btn = GetComponent<Button>();
            btn.onClick.AddListener(OnClickBtn);

        }

        private void OnClickBtn()
        {
            if(backVo==null)
            {
                return;
            }
            ElementSalePageData data = new ElementSalePageData(backVo, null);
            PageManager.Instance.LoadPage(ElementSalePage.PageName,data);
        }

        public void Init(string imgUrl, long _id,ElementBackVO _backVo)
        {
            this.id = _id;
            this.backVo = _backVo;
            int version = ++loadVersion;

            QJDownloader.LoadRawAsset<Texture2D>(imgUrl, (_texture) =>
            {
                // A destroyed Unity object compares equal to null, so its reply is dropped. For
                // example, Init A takes version 1 and Init B takes version 2, so A's late reply
                // sees 1 != 2 and returns.
                if (this == null || version != loadVersion)
                {
                    return;
                }
                childrenImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                childrenImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize, maxSize, _texture.width, _texture.height);
            });
        }

        public void Unload()
        {
            backVo = null;
            loadVersion++;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }

    }
}
