/*
 * Shows one collected site as a pooled list row with title, creation time, description and a cover
 * sprite. Init stores the owning page and record and starts the cover download, which is ignored
 * if the row has been reused by the time it finishes. Switching the toggle off asks the server to
 * remove the collection; on success the row is removed from the page, a tip is shown and UnLoad
 * returns it to the pool. The image and link buttons only write a log message.
 */
using _Test.SyraTro;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CollectSiteAPPItem:CollectItemBase, IPoolItem
    {
		public static string PrefabName = "Items/CollectSiteAPPItem";
        /// <summary>
        /// Same reference as the inherited collectBackVO; Init sets both.
        /// </summary>
        public CollectBackVO collectVO;

        private CollectPageAPP page;
        public Image img;
        public Toggle collectTypeTog;
        public Text nameText;
        public Text timeText;
        public Text desText;
        public Button linkOutBtn;
        private Button btn;
        private Vector2 maxSize;

        /// <summary>
        /// maxSize is taken here, before any download changes sizeDelta, so it stays the prefab's
        /// original bound.
        /// </summary>
        public void Awake()
        {
            maxSize = img.GetComponent<RectTransform>().sizeDelta;
            btn = img.GetComponent<Button>();
            btn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
            collectTypeTog.onValueChanged.AddListener(OnClickCanelCollect);
        }

        /// <summary>
        /// Only turning the toggle off sends a removal, with the value 1 passed as given.
        /// </summary>
        private void OnClickCanelCollect(bool isOn)
        {
            if (!isOn)
            {
                NetApiFactory.GetFactor<CollectSiteElementNetApi>().RemoveCollect(collectVO.collectId, 1, RemoveCollectCallBack);
            }
        }

        /// <summary>
        /// Page list, tip and pool return happen only after the server confirms removal.
        /// </summary>
        private void RemoveCollectCallBack()
        {
            page.RemoveItem(collectVO);
            PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏");
            UnLoad();
        }

        private void OnClickOutLink()
        {
            Debug.LogError("打开收藏的景站");
        }

        public void Init(CollectPageAPP _page, CollectBackVO _collectBack)
        {
            collectBackVO = collectVO = _collectBack;
            page = _page;
            nameText.text = _collectBack.title;
            timeText.text = _collectBack.createTime;
            desText.text = _collectBack.info;
            InitTexture();

        }

        /// <summary>
        /// requestVO pins the record this download belongs to; a reused row with a different record
        /// ignores the late texture.
        /// </summary>
        public void InitTexture()
        {
            CollectBackVO requestVO = collectVO;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + collectVO.coverUrl, _texture => { if (collectVO == requestVO) OnTextureLoad(_texture); });
        }

        private void OnTextureLoad(Texture2D _texture)
        {
            img.sprite = Sprite.Create(_texture, new Rect(0,0,_texture.width,_texture.height),Vector2.zero);
            img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
        }


        /// <summary>
        /// Resets the sprite and all three texts so a pooled row carries nothing into its next
        /// Init.
        /// </summary>
        public override void UnLoad()
        {
            img.sprite = null;
            nameText.text = string.Empty;
            timeText.text = string.Empty;
            desText.text = string.Empty;
            Resources.UnloadUnusedAssets();
            PoolManager.Instance.UnLoadItem(gameObject);
        }
    }
}
