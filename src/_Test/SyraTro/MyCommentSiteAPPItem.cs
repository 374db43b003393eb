/*
 * Shows one of the user's comment entries that points to a site. Awake takes the image's size as
 * the fitting limit and hooks the image and link buttons to a click handler that only logs. Init
 * requests the site info and, if the item still holds the same comment record, fills the name,
 * time and slogan labels and downloads the cover into img through InitTexture. UnLoad clears the
 * sprite, unloads unused assets and returns the object to the pool.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MyCommentSiteAPPItem : MonoBehaviour
    {

        public CommentAPPBackVO commentVo;

        MyCommentPageAPP page;
        ExhibitionHallBackVO exhibitionHallBackVO;

        public Image img;
        public Text nameText;
        public Text timeText;
        public Text desText;

        public Button linkOutBtn;
        Button btn;

        string textureUrl;

        public static string Name = "Items/MyCommentSiteAPPItem";

        Vector2 maxSize;
        public void Awake()
        {
            maxSize = img.GetComponent<RectTransform>().sizeDelta;
            btn = img.GetComponent<Button>();
            btn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
        }
        void OnClickOutLink()
        {
            Debug.LogError($"打开收藏的景站");
        }
        public void Init(MyCommentPageAPP _page, CommentAPPBackVO _commentVo)
        {
            commentVo = _commentVo;
            page = _page;
            // The reply is handled only if commentVo is still the object passed to this Init; a
            // pooled item that was reinitialised in the meantime ignores it.
            NetApiFactory.GetFactor<SiteNetApi>().GetSiteInfo(commentVo.dataId, (res) =>
              {
                  if (commentVo != _commentVo) return;
                  exhibitionHallBackVO = res;
                  nameText.text = res.name;
                  timeText.text = res.createTime;
                  desText.text = res.slogan;
                  textureUrl = res.coverUrl;
                  InitTexture();
                  transform.localScale = Vector3.one;
              });

        }

        //调整item大小
        public void InitTexture()
        {
            // Compared in the callback with the url from the current textureUrl, so an older
            // download cannot replace a newer cover.
            string url = ExhibitionHallConst.RESOURCES_URL + textureUrl;
            QJDownloader.LoadRawAsset<Texture2D>(url, (_texture) =>
            {
                if (url != ExhibitionHallConst.RESOURCES_URL + textureUrl) return;
                //调整item大小
                img.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
                img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
            });
        }
        public void UnLoad()
        {
            img.sprite = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
        }
    }
}
