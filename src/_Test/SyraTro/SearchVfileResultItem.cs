/*
 * A pooled, selectable search result entry. Init binds it to a result and a toggle group and loads
 * the result's picture; switching its Toggle on reports the result's data id through
 * OnItemSelected. Unload drops the binding before the item goes back to the pool.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    [RequireComponent(typeof(Toggle))]
    public class SearchVfileResultItem : MonoBehaviour
    {
        public static string Name = "Items/SearchVfileResultItem";

        public Image vfileImage;
        public Action<string> OnItemSelected;

        private Toggle toggle;
        private VfileSearchResultBackVO resultBackVO;

        /// <summary>
        /// Size of the image box as set on the prefab, read once in Awake and used as the bound
        /// when fitting each loaded picture.
        /// </summary>
        private Vector2 imageRect;

        private void Awake()
        {
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnToggleValueChange);
            imageRect = vfileImage.rectTransform.sizeDelta;
        }

        public void Init(ToggleGroup group, VfileSearchResultBackVO vo)
        {
            resultBackVO = vo;
            toggle.group = group;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + resultBackVO.url, (_texture) =>
            {
                // A picture that arrives after the item was unloaded or rebound to another result
                // is ignored, so a reused item never shows a stale image.
                if (resultBackVO != vo) return;
                Vector2 resultSize = Utils.GetAdaptSize(imageRect.x, imageRect.y, _texture.width, _texture.height);
                vfileImage.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                vfileImage.rectTransform.sizeDelta = resultSize;
            });
        }

        public void Unload()
        {
            resultBackVO = null;
            toggle.group = null;
            OnItemSelected = null;
        }

        private void OnToggleValueChange(bool isToggle)
        {
            if (isToggle)
            {
                // Only the switch to on is reported; turning off, as when another item in the
                // group is picked, sends nothing.
                OnItemSelected?.Invoke(resultBackVO.dataId);
            }
        }
    }
}
