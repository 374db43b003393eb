/*
 * Shows one goods entry in a pooled list. SetData copies the record into fields and labels and
 * starts an image download whose callback is dropped if imgUrl has changed in the meantime, and
 * GetTargetSize fits the texture inside imgRect. A pointer press opens the goods link. Clear
 * resets only the data fields, while UnLoad also empties the labels and sprite, unloads unused
 * assets and hands the object back to the pool.
 */
using FENVALIX.Common;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class FenleRio2DPageItem : MonoBehaviour, IPointerDownHandler, IPoolItem
    {
        private long id;
        private string imgUrl;
        private float price;
        private string title;
        private string goodsUrl;
        public Text titleText;
        public Text priceText;
        public Image itemImage;
        public RectTransform imgRect;

        public static string PrefabName = "Items/FenleRio2DPageItem";

        public void SetData(FenleRioGoodsBackVO vo)
        {
            id = vo.id;
            imgUrl = vo.imageUrl;
            price = vo.price;
            title = vo.title;
            goodsUrl = vo.url;
            titleText.text = title;
            priceText.text = price.ToString();
            // Captured so the callback can tell whether a later SetData, Clear or UnLoad has
            // replaced imgUrl before the download finished.
            string requestUrl = imgUrl;
            QJDownloader.LoadRawAsset<Texture2D>(imgUrl, (_texture) =>
            {
                if (requestUrl != imgUrl) return;
                itemImage.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                itemImage.GetComponent<RectTransform>().sizeDelta = GetTargetSize(_texture.width, _texture.height, imgRect.sizeDelta.x, imgRect.sizeDelta.y);
            });
        }

        /// <summary>
        /// Multiplies both sides by the smaller ratio so the image fits the box and keeps its
        /// aspect; e.g. 400x200 into 200x200 gives ratios 0.5 and 1, so the result is 200x100.
        /// </summary>
        private Vector2 GetTargetSize(float originW, float originH, float targetW, float targetH)
        {
            Vector2 vec = new Vector2(originW, originH);
            var ratioX = targetW / originW;
            var ratioY = targetH / originH;
            return vec * Mathf.Min(ratioX, ratioY);
        }

        public void Clear()
        {
            this.id = 0;
            this.imgUrl = string.Empty;
            this.price = 0;
            this.title = string.Empty;
            this.goodsUrl = string.Empty;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // After Clear or UnLoad goodsUrl is empty, so a press then does nothing.
            if (!string.IsNullOrEmpty(goodsUrl))
            {
                Application.OpenURL(goodsUrl);
            }
        }

        public void UnLoad()
        {
            this.titleText.text = string.Empty;
            this.priceText.text = string.Empty;
            this.itemImage.sprite = null;
            this.imgUrl = string.Empty;
            this.title = string.Empty;
            this.goodsUrl = string.Empty;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
