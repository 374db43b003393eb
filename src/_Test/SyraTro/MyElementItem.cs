/*
 * A pooled list row for one element. Init fills the texts, enables the audio button only when
 * audioText is present, and downloads the image from RESOURCES_URL plus imageUrl. The image is
 * fitted into the 240x240 box by Utils.GetAdaptSize. The audio button turns audioText into speech
 * in the current language and plays it, and a click on the row opens the element info page by id.
 * UnLoad clears the data, destroys the texture and returns the row to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using UnityEngine.EventSystems;
using FENVALIX.Common;

namespace _Test.SyraTro
{
    public class MyElementItem : MonoBehaviour, IPoolItem, IPointerClickHandler
    {
        public static string PrefabName = "Items/MyElementItem";

        public RawImage img;
        public Text titleText;
        public Button audioBtn;
        public Text noteText;
        public Text createTimeText;

        /// <summary>
        /// The box the downloaded image is fitted into. GetAdaptSize receives this and the texture
        /// size.
        /// </summary>
        Vector2 originSize = new Vector2(240, 240);

        BaoMyElementBackVO data;

        private void Awake()
        {
            audioBtn.onClick.AddListener(OnAudioBtn);
        }

        void OnAudioBtn()
        {
            if (data == null)
                return;

            if (string.IsNullOrEmpty(data.audioText))
                return;

            NetApiFactory.GetFactor<TextToAudioNetApi>().GetAudioUrl(data.audioText, GameManager.Instance.lan, (TextToAudioBackVO res) =>
            {

                MonoSingleton<AudioManager>.Instance.PlaySound(res.url, false);
            });
        }

        public void Init(BaoMyElementBackVO data)
        {
            this.data = data;
            // Snapshot kept so the download callback can tell whether the row has since been
            // re-initialised or unloaded. UnLoad sets data to null, so that comparison then fails.
            BaoMyElementBackVO requestData = this.data;
            QJDownloader.LoadRawAsset<Texture2D>(ExhibitionHallConst.RESOURCES_URL + this.data.imageUrl, (Texture2D texture2d) =>
            {
                // A late texture is not destroyed: a joined download of the same url hands that
                // texture to the current data too.
                if (this.data != requestData) return;
                img.texture = texture2d;
                img.rectTransform.sizeDelta = Utils.GetAdaptSize(originSize.x, originSize.y, texture2d.width, texture2d.height);
                Resources.UnloadUnusedAssets();
            }, null, null);
            titleText.text = this.data.title;
            noteText.text = this.data.description;
            // A row with no audioText gets a disabled button. OnAudioBtn also checks again before
            // any request.
            audioBtn.interactable = !string.IsNullOrEmpty(data.audioText);
            createTimeText.text = this.data.createTime;
        }
        public void UnLoad()
        {
            // Clearing data first makes any pending download callback discard its texture.
            data = null;

            //一定要记得卸载，否则重载的时候会导致文件丢失
            if (img.texture != null)
            {
                // The loaded texture is destroyed before the field is cleared.
                GameObject.Destroy(img.texture);
            }
            img.texture = null;
            Resources.UnloadUnusedAssets();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, data.id);
        }
    }
}
