/*
 * Shows one of the user's comment entries that points to an element. Awake records the image's
 * size as the fitting limit, wires the image button and the link button to open the element info
 * page, and wires the audio button to text-to-speech playback. Init fetches the element record,
 * fills the labels and calls InitTexture, which downloads the image and resizes it within maxSize.
 * The audio button needs baoMyElementBackVO from that reply, so it is shown only once the reply
 * has arrived.
 */
using FENVALIX.ExhibitionHall;
using FENVALIX.Common;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class MyBaoElementAPPItem : MonoBehaviour
    {
        public CommentAPPBackVO commentVO;

        MyCommentPageAPP page;
        BaoMyElementBackVO baoMyElementBackVO;

        public Image img;
        public Text nameText;
        public Text desText;
        public Text priceText;
        public Text createText;

        public Button linkOutBtn;
        Button btn;
        public Button audioBtn;

        string textureUrl;

        public static string Name = "Items/MyBaoElementAPPItem";

        Vector2 maxSize;
        public void Awake()
        {
            // Read once in Awake, so every later image is fitted to the prefab's size rather than
            // to the size left by the previous image.
            maxSize = img.GetComponent<RectTransform>().sizeDelta;
            btn = img.GetComponent<Button>();
            btn.onClick.AddListener(OnClickOutLink);
            linkOutBtn.onClick.AddListener(OnClickOutLink);
            audioBtn.onClick.AddListener(OnClickAudio);
        }
        void OnClickOutLink()
        {
            // A zero dataId is treated as having no target and opens nothing.
            if (commentVO.dataId != 0)
            {
                PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, commentVO.dataId);
            }
        }
        void OnClickAudio()
        {
            // Uses the audioText of the last element reply and the current language to get an
            // audio url, then plays the sound from that url.
            NetApiFactory.GetFactor<TextToAudioNetApi>().GetAudioUrl(baoMyElementBackVO.audioText, GameManager.Instance.lan, (res) =>
              {
                  MonoSingleton<AudioManager>.Instance.PlaySound(res.url);
              });
        }
        public void Init(MyCommentPageAPP _page, CommentAPPBackVO _commentBack)
        {
            commentVO = _commentBack;
            page = _page;

            // Fields are filled asynchronously; a reply for an earlier Init of this pooled item is
            // dropped.
            NetApiFactory.GetFactor<BaoElementNetApi>().BaoMyElementGet(commentVO.dataId, (res) =>
              {
                  if (commentVO != _commentBack) return;
                  baoMyElementBackVO = res;
                  nameText.text = res.title;
                  desText.text = res.description;
                  createText.text = res.createTime;
                  textureUrl = res.imageUrl;
                  priceText.text = "";
                  InitTexture();
                  audioBtn.gameObject.SetActive(baoMyElementBackVO != null);
              });

        }

        //调整item大小
        public void InitTexture()
        {
            // Kept so the callback can compare it with the url built from the current textureUrl;
            // a reply for an older image is dropped.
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
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
            img.sprite = null;
        }
    }
}
