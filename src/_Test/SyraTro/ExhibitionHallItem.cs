/*
 * Represents one selectable site entry in a pooled list. The owning window calls Init with a
 * record, and the toggle reports selection back to that window. Unload resets the entry before
 * returning it to the pool. The cover image downloads asynchronously and is applied only if the
 * entry still holds the same record when the download finishes.
 */
namespace _Test.SyraTro
{
    using Newtonsoft.Json;
    using FENVALIX.Common;
    using FENVALIX.ExhibitionHall;
    using UnityEngine;
    using UnityEngine.UI;

    public class ExhibitionHallItem : MonoBehaviour
    {
        public ExhibitionHallBackVO exhibitionHallVO;
        Toggle toggle;
        Image img;
        Text nameText;
        Sprite defaultSprite;
        MineExhibitionHallWin win;

        private void Awake()
        {
            this.toggle = this.GetComponent<Toggle>();
            this.img = this.GetComponentInChildren<Image>();
            this.nameText = this.toggle.GetComponentInChildren<Text>();
            this.toggle.onValueChanged.AddListener(this.OnSelect);
            // The sprite set in the prefab is kept as the fallback shown when there is no cover,
            // and the image stays blank until Init or UpdateThumb assigns one.
            this.defaultSprite = this.img.sprite;
            this.img.sprite = null;
        }

        private void OnSelect(bool arg0)
        {
            // Turning off passes null, so the window's current selection is cleared rather than
            // left pointing at this entry.
            if (arg0) this.win.OnSelect(this);
            else this.win.OnSelect(null);
        }

        public void Init(ExhibitionHallBackVO _exhibitionHallVO, MineExhibitionHallWin _win)
        {
            this.win = _win;
            this.exhibitionHallVO = _exhibitionHallVO;
            this.nameText.text = _exhibitionHallVO.name;
            this.toggle.group = _win.group;
            // A reused pooled entry must start unselected; if it was still on, this change fires
            // OnSelect(false) and clears the window's selection.
            this.toggle.isOn = false;
            if (string.IsNullOrEmpty(exhibitionHallVO.coverUrl))
            {
                UpdateThumb(null);
            }
            else
            {
                FENVALIX.Common.QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + exhibitionHallVO.coverUrl,
                    (texture) =>
                    {
                        // Guards against a late download: if the entry was destroyed or reused for
                        // another record in the meantime, the texture is ignored.
                        if (this == null || this.exhibitionHallVO != _exhibitionHallVO) return;
                        if (this.img != null)
                        {
                            // The rect covers the whole texture, and a pivot of Vector2.zero puts
                            // the sprite's pivot at its bottom-left corner.
                            Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                            UpdateThumb(spr);
                        }
                        else
                        {
                            UpdateThumb(null);
                        }
                    });
            }
            transform.localScale = Vector3.one;
        }

        public void UpdateThumb(Sprite sprite)
        {
            if (sprite != null)
            {
                img.sprite = sprite;
            }
            else
            {
                img.sprite = defaultSprite;
            }
            transform.localScale = Vector3.one;
        }

        public void Unload()
        {
            this.exhibitionHallVO = null;
            this.img.sprite = null;
            this.toggle.group = null;
            this.nameText.text = "";
            this.toggle.isOn = false;
            this.toggle.SetIsOnWithoutNotify(false);
            PoolManager.Instance.UnLoadItem(this.gameObject);
        }
    }
}
