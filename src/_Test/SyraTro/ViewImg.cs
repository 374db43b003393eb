/*
 * Shows one image thumbnail that opens the image viewer page on click. Awake takes this object's
 * size as the limit, Init downloads the given url and fits the texture inside it, and UnLoad
 * clears the sprite and record, unloads unused assets and returns the object to the pool.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using FENVALIX.Common;

namespace _Test.SyraTro
{
    public class ViewImg : MonoBehaviour
    {
        public static string PrefabName = "Items/ViewImg";

        public Image img;
        Vector2 maxSize;
        ViewImageBackVO viewImageBackVO;
        public void Awake()
        {
            maxSize = this.GetComponent<RectTransform>().sizeDelta;
            img.GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void Init(ViewImageBackVO args, string url)
        {
            viewImageBackVO = args;
            QJDownloader.LoadRawAsset<Texture2D>(url, (_texture) =>
            {
                // A reply is used only while the item still holds the record passed to this Init,
                // so late replies after UnLoad or a newer Init are dropped.
                if (viewImageBackVO != args) return;
                //调整item大小
                img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
            });
        }

        public void OnClick()
        {
            PageManager.Instance.LoadPage(ViewImgPage.PageName, viewImageBackVO);
        }

        public void UnLoad()
        {
            img.sprite = null;
            viewImageBackVO = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
