/*
 * Shows one collected item of the user's own elements as a pooled row with a RawImage cover. Init
 * stores the owning page and record, fills the texts and downloads the cover; the cancel button
 * removes the collection on the server and, on success, tells the page, shows a tip and unloads
 * the row. The link button fetches the owned element by collectId and opens its info page with the
 * returned id.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CollectMyElementItem:CollectItemBase, IPoolItem
    {
        public static string PrefabName = "Items/CollectMyElementItem";

        public RawImage img;
        public Text nameText;
        public Text desText;
        public Button linkOutBtn;
        public Button cancelLikeBtn;

        private CollectPageAPP parentPage;
        /// <summary>
        /// Captured once in Awake from the prefab layout so every cover is fitted to the same
        /// bound.
        /// </summary>
        private Vector2 maxSize;
        private void Awake()
        {
            maxSize = img.GetComponent<RectTransform>().sizeDelta;
            linkOutBtn.onClick.AddListener(OnLinkOutBtn);
            cancelLikeBtn.onClick.AddListener(OnCancelLikeBtn);
        }

        /// <summary>
        /// The download callback compares the field with the parameter, so a texture arriving after
        /// the row was reused for another record is dropped.
        /// </summary>
        public void Init(CollectPageAPP parentPage,CollectBackVO collectBackVO)
        {
            this.parentPage = parentPage;
            this.collectBackVO = collectBackVO;
            nameText.text = this.collectBackVO.title;
            desText.text = this.collectBackVO.info;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + this.collectBackVO.coverUrl, texture => { if (this.collectBackVO == collectBackVO) OnTextureLoad(texture); });
        }


        /// <summary>
        /// The value 3 is passed as given to RemoveCollect; parentPage is null-checked here because
        /// the callback may run after the row was set up without a page.
        /// </summary>
        private void OnCancelLikeBtn()
        {
            NetApiFactory.GetFactor<CollectSiteElementNetApi>().RemoveCollect(collectBackVO.collectId, 3,
                () =>
                {
                    // 成功

                    parentPage?.RemoveItem(collectBackVO);
                    PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏");
                    UnLoad();
                });
        }

        /// <summary>
        /// Returns early when no record is set or its id is 0; otherwise the request uses collectId
        /// and the page receives the id of the returned element.
        /// </summary>
        private void OnLinkOutBtn()
        {
            if (collectBackVO == null || collectBackVO.id == 0)
                return;

            NetApiFactory.GetFactor<BaoElementNetApi>().BaoMyElementGet(collectBackVO.collectId,
                (myElementBackVO) =>
                {
                    PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, myElementBackVO.id);
                });
        }

        /// <summary>
        /// The downloaded texture is shown directly, so UnLoad later destroys it to release it.
        /// </summary>
        private void OnTextureLoad(Texture2D texture)
        {
            img.texture = texture;
            img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize.x, maxSize.y, texture.width, texture.height);
        }

        /// <summary>
        /// Destroys the shown texture before unloading unused assets and returning the object to
        /// the pool.
        /// </summary>
        public override void UnLoad()
        {
            if(img.texture != null)
                Destroy(img.texture);
            nameText.text = string.Empty;
            Resources.UnloadUnusedAssets();
            PoolManager.Instance.UnLoadItem(gameObject);
        }
    }
}
