/*
 * Shows an image in a pooled item. Init stores the element and loads its sale image
 * asynchronously. When the image arrives, Init builds a sprite, sizes the rect through
 * GetAdaptSizeByHeight with MAXHEIGHT, and adds the resulting width to the owning page's
 * contentWidth. Unload hands the object back to PoolManager.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;

namespace _Test.SyraTro
{
    public class QJImageUnitItem : MonoBehaviour
    {
        public static string PrefabName = "Items/QJImageUnitItem";
        public const float MAXHEIGHT = 600;
        Image img; RectTransform imgRect;
        ElementBackVO vo;
        private void Awake()
        {
            img = GetComponent<Image>();
            imgRect = GetComponent<RectTransform>();
        }

        public void Init(QJImageUnitPage qJImageUnitPage , ElementBackVO vo )
        {
            this.vo = vo;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + vo.saleImageUrl, (_texture) =>
            {
                // A late reply for an earlier Init of this pooled item is dropped.
                if (this.vo != vo)
                {
                    return;
                }
                img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                imgRect.sizeDelta = Utils.GetAdaptSizeByHeight(MAXHEIGHT, _texture.width, _texture.height);
                // The page's contentWidth grows by this item's displayed width once its image has
                // arrived.
                qJImageUnitPage.contentWidth += imgRect.sizeDelta.x;
            });
        }

        public void Unload()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
    }
}
