/*
 * Lets the user pick a picture from the gallery, or take one through the native camera call, and
 * previews it scaled into a 360x360 frame. The picture's bytes are then uploaded, and the returned
 * URL is submitted with a name, note and audio text to create an element. Show resets and locks
 * the form. Each new pick disables confirm and clears netImgPath, and only the upload callback
 * stores the URL and re-enables confirm. OnConfirmBtn checks byte-length limits, calls
 * AddMyElement, then hides this page and opens MyElementInfoPageAPP with the new element's id.
 * Hide destroys the previewed texture and unloads unused assets.
 */
using System.Text;
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PickPhotoPageApp : BasePage
    {
        public static readonly string PageName = "PickPhotoPageApp";

        public Button pickImgBtn;
        public Button cameraBtn;
        public Button photoBtn;
        public Transform selectTypeRoot;
        public Button selectTypeCloseBtn;
        public RawImage loadImg;
        public InputField nameInput;
        public InputField noteInput;
        public InputField audioTextInput;
        public Button confirmBtn;
        public Button closeBtn;
        public Image nullImg;
        public Text nullText;
        public Text textNumText;

        /// <summary>
        /// Limits are counted in bytes of Encoding.Default, not in characters, so multi-byte
        /// characters fill them faster; under a UTF-8 default, 10 Chinese characters take 30 bytes
        /// and already reach nameLimit.
        /// </summary>
        private int nameLimit = 30;
        private int noteLimit = 512;
        private int audioTextLimit = 512;
        /// <summary>
        /// Path of the chosen picture, handed to Utils.GetBytesOfTexture together with the texture.
        /// </summary>
        private string localImgPath;
        /// <summary>
        /// Frame the preview is fitted into by Utils.GetAdaptSize.
        /// </summary>
        private Vector2 originSize = new Vector2(360, 360);
        /// <summary>
        /// URL returned by the upload and sent by OnConfirmBtn; it is emptied whenever a new pick
        /// starts, until the upload for that pick answers.
        /// </summary>
        private string netImgPath;

        private void Awake()
        {
            pickImgBtn.onClick.AddListener(OnPickImgBtn);
            cameraBtn.onClick.AddListener(OnCameraBtn);
            photoBtn.onClick.AddListener(OnPhotoBtn);
            selectTypeCloseBtn.onClick.AddListener(OnSelectTypeCloseBtn);
            nameInput.onEndEdit.AddListener(OnNameInputBtn);
            noteInput.onEndEdit.AddListener(OnNoteInput);
            noteInput.onValueChanged.AddListener(OnNoteInputChange);
            audioTextInput.onEndEdit.AddListener(OnAudioTextInput);
            confirmBtn.onClick.AddListener(OnConfirmBtn);
            closeBtn.onClick.AddListener(OnCloseBtn);
            // Starts with the source-type chooser panel closed.
            OnSelectTypeCloseBtn();
        }


        private void OnCloseBtn()
        {
            Hide();
        }

        private void OnPickImgBtn()
        {
            OnPhotoBtn();
        }

        private void OnSelectTypeCloseBtn()
        {
            selectTypeRoot.gameObject.SetActive(false);
        }

        private void OnCameraBtn()
        {
            // The path is stored before SetImage because SetImage reads localImgPath when turning
            // the texture into bytes.
            Singleton<ExhibitionHallHelper>.Instance.NativeOpenCamera((texture2d, path) =>
            {
                localImgPath = path;
                SetImage(texture2d);
            });
        }

        private void OnPhotoBtn()
        {
            // Confirm is locked and the old URL dropped before the gallery opens, so the form
            // cannot be submitted with a URL belonging to an earlier picture.
            confirmBtn.interactable = false;
            netImgPath              = string.Empty;

            NativeGallery.GetImageFromGallery((imgPath =>
            {
                localImgPath = imgPath;
                // A null or empty path means nothing was chosen; the preview is left as it was,
                // though confirm stays locked.
                if (string.IsNullOrEmpty(imgPath)) return;
                // Longest side capped at 2048, and the texture is kept readable (third argument
                // false) so its pixels stay accessible to the byte conversion in SetImage.
                var texture2D = NativeGallery.LoadImageAtPath(imgPath, 2048, false, true);
                SetImage(texture2D);
            }), "请选择一张图片", "image/*");
        }

        private void SetImage(Texture2D texture)
        {
            // A null texture only raises a tip page; the form is not touched.
            if (texture == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "读取图片失败");
                return;
            }

            Debug.Log("读取图片成功");
            selectTypeRoot.gameObject.SetActive(false);
            var bytes = Utils.GetBytesOfTexture(texture, localImgPath);
            // A null byte result is treated as an unsupported format and reported in a popup
            // before any upload.
            if (bytes == null)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "仅支持【JPG/PNG/TAG/EXR】类型的图片");
                return;
            }
            // The mask page blocks input while uploading and is unloaded in the upload callback.
            PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName);
            loadImg.texture =  texture;
            loadImg.gameObject.SetActive(texture != null);
            // Scales the preview by the texture's width and height so it fits originSize.
            loadImg.rectTransform.sizeDelta = Utils.GetAdaptSize(originSize.x, originSize.y, texture.width, texture.height);

            ComponentActive(true);
            // ComponentActive(true) enables confirm, so it is locked again here until the upload
            // callback sets netImgPath.
            confirmBtn.interactable = false;
            netImgPath              = string.Empty;

            // The bytes are always uploaded with a ".png" extension, whatever the source format.
            NetApiFactory.GetFactor<FileNetApi>().PostFile(bytes, "braterel", ".png", resultVO =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                // The data object is serialized and parsed again to turn whatever the JSON layer
                // produced into a typed FileBackVO.
                var ossObj = JsonConvert.DeserializeObject<FileBackVO>(JsonConvert.SerializeObject(resultVO.data));
                netImgPath            = ossObj.url;
                confirmBtn.interactable = true;
            });
        }

        private void OnNameInputBtn(string value) { }

        private void OnNoteInput(string value) { }

        private void OnNoteInputChange(string value)
        {
            // Shows the note's byte count against 512, the same value as noteLimit.
            textNumText.text = $"{Encoding.Default.GetBytes(noteInput.text).Length}/{512}";
        }

        private void OnAudioTextInput(string value) { }

        private void OnConfirmBtn()
        {
            // The mask goes up first, so every early return below must unload it.
            PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName);
            if (Encoding.Default.GetBytes(nameInput.text).Length > nameLimit)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "图片名字过长，请删减！");
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                return;
            }

            if (Encoding.Default.GetBytes(noteInput.text).Length > noteLimit)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "描述信息过多，请删减！");
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                return;
            }

            var audioTextBytes = Encoding.Default.GetBytes(audioTextInput.text);
            Debug.Log($"audioText.bytes.length:{audioTextBytes.Length}");
            // Here the limit itself is rejected: 512 bytes fails, while name and note fail only
            // above their limits, e.g. 30 name bytes pass.
            if (audioTextBytes.Length >= audioTextLimit)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "音频文字超出限制，请删减");
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                return;
            }

            NetApiFactory.GetFactor<BaoElementNetApi>()
                         .AddMyElement(nameInput.text, netImgPath, noteInput.text, audioTextInput.text,
                                       myElement =>
                                       {
                                           PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                                           // The page hides before the info page opens, and the
                                           // new element's id is passed as that page's args.
                                           Hide();

                                           PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, myElement.id);
                                       });
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // Destroys the texture made by the picker or camera, then lets Unity free assets
            // nothing references any more.
            if (loadImg.texture != null) Object.Destroy(loadImg.texture);
            if (loadImg.texture != null) Object.Destroy(loadImg.texture);
            Resources.UnloadUnusedAssets();
        }

        public override void Show(object args, System.Action<object>action)
        {
            gameObject.SetActive(true);
            // The args are ignored; every Show starts with an empty, locked form.
            ComponentActive(false);
        }

        /// <summary>
        /// True unlocks the inputs and confirm, shows the preview and hides the placeholder; false
        /// does the reverse and also clears all three texts.
        /// </summary>
        public void ComponentActive(bool active)
        {
            nameInput.interactable    = active;
            noteInput.interactable    = active;
            nullImg.gameObject.SetActive(!active);
            nullText.gameObject.SetActive(!active);
            loadImg.gameObject.SetActive(active);
            confirmBtn.interactable   = active;
            audioTextInput.interactable = active;
            if (!active)
            {
                nameInput.text      = string.Empty;
                noteInput.text      = string.Empty;
                audioTextInput.text = string.Empty;
            }
        }
    }
}
