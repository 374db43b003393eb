/*
 * Shows one collected element as a pooled list row: Init fills the texts and starts a cover
 * download, the image and link buttons fetch the element's full record and open the sale page, and
 * switching the toggle off asks the server to remove the collection. When removal succeeds, the
 * row tells its CollectPageAPP to drop the record, shows a tip and returns itself to the pool
 * through UnLoad. Awake must have run before Init, because the resize bound and the listeners are
 * set up there.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CollectElementAPPItem:CollectItemBase, IPoolItem
    {
		public static string PrefabName = "Items/CollectElementAPPItem";
        /// <summary>
        /// Same reference as the inherited collectBackVO; Init assigns both together.
        /// </summary>
        public CollectBackVO collectVO;

        private CollectPageAPP page;
        public Image img;
        public Toggle collectTypeTog;
        public Text nameText;
        public Text desText;
        public Text priceText;
        public Button linkOutBtn;
        private Button btn;
        /// <summary>
        /// The image's size as laid out in the prefab, used as the bound for every later cover
        /// resize.
        /// </summary>
        private Vector2 maxSize;

        /// <summary>
        /// Reads maxSize before any texture has changed sizeDelta, so reused rows keep the original
        /// bound and don't shrink to the previous cover's size.
        /// </summary>
        public void Awake()
        {
            maxSize = img.GetComponent<RectTransform>().sizeDelta;
            btn = img.GetComponent<Button>();
            btn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
            collectTypeTog.onValueChanged.AddListener(OnClickCanelCollect);
        }

        /// <summary>
        /// Only the change to off sends a request; switching the toggle back on does nothing. The
        /// value 2 is passed as given to RemoveCollect.
        /// </summary>
        private void OnClickCanelCollect(bool isOn)
        {
            if (!isOn)
            {
                NetApiFactory.GetFactor<CollectSiteElementNetApi>().RemoveCollect(collectVO.collectId, 2, RemoveCollectCallBack);
            }
        }

        /// <summary>
        /// Runs only after the server confirms removal, so the page's list and this row change
        /// together; UnLoad comes last because it hands the object back to the pool.
        /// </summary>
        private void RemoveCollectCallBack()
        {
            page.RemoveItem(collectVO);
            PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏");
            UnLoad();
        }

        /// <summary>
        /// Both the cover image and linkOutBtn land here; the lookup uses collectId together with
        /// the current currency code.
        /// </summary>
        private void OnClickOutLink()
        {
            
            NetApiFactory.GetFactor<ElementNetApi>().GetItem(collectVO.collectId,GameManager.Instance.currency.code, GetItemCallBack);
        }

        private void GetItemCallBack(ElementBackVO obj)
        {
            PageManager.Instance.LoadPage(ElementSalePageAPP.PageName, obj);
        }

        /// <summary>
        /// Text for price is the currency symbol, a space, then moreInfo, so symbol "$" and
        /// moreInfo "12" give "$ 12".
        /// </summary>
        public void Init(CollectPageAPP _page, CollectBackVO _collectBack)
        {
            collectBackVO = collectVO = _collectBack;
            page = _page;
            nameText.text = collectVO.title;
            desText.text = collectVO.info;
            priceText.text = GameManager.Instance.currency.symbol + " " + collectVO.moreInfo;
            InitTexture();

        }

        /// <summary>
        /// requestVO keeps the record this download was started for; if the pooled row is re-Init
        /// with another record before the texture arrives, the reference check fails and the late
        /// texture is ignored.
        /// </summary>
        public void InitTexture()
        {
            CollectBackVO requestVO = collectVO;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + collectVO.coverUrl, _texture => { if (collectVO == requestVO) OnTextureLoad(_texture); });
        }

        /// <summary>
        /// The sprite covers the whole texture with a bottom-left pivot, and the image is resized
        /// by Utils.GetAdaptSize within maxSize.
        /// </summary>
        private void OnTextureLoad(Texture2D _texture)
        {
            img.sprite = Sprite.Create(_texture, new Rect(0,0,_texture.width,_texture.height),Vector2.zero);
            img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, _texture.width, _texture.height);
        }


        /// <summary>
        /// Clears the shown sprite and texts before the object goes back to the pool, so the next
        /// Init starts blank.
        /// </summary>
        public override void UnLoad()
        {
            img.sprite = null;
            nameText.text = string.Empty;
            desText.text = string.Empty;
            priceText.text = string.Empty;
            Resources.UnloadUnusedAssets();
            PoolManager.Instance.UnLoadItem(gameObject);
        }
    }
}
