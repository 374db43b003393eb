/*
 * Pooled item that downloads an image into childrenImg, sized by Utils.GetAdaptSize within a 900
 * by 900 bound. Init only sets the id; Unload clears backVo and returns the object to PoolManager.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ShowLargeViewItem : MonoBehaviour
    {
        public static string PrefabName = "Items/ShowLargeViewItem";
        public Image childrenImg;

        public long id;

        public ElementBackVO backVo;

        private float maxSize = 900;
       
        public void Init(string imgUrl, long _id)
        {
            this.id = _id;

            QJDownloader.LoadRawAsset<Texture2D>(imgUrl, (_texture) =>
            {
                // A late reply for an earlier Init of this pooled item is dropped.
                if (id != _id)
                {
                    return;
                }
                // The sprite covers the whole texture, with its pivot at the bottom-left corner
                // (Vector2.zero).
                childrenImg.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                childrenImg.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize, maxSize, _texture.width, _texture.height);
            });
        }
       

        public void Unload()
        {
            backVo = null;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject);
        }

    }
}
