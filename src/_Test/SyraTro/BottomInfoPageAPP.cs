/*
 * Carries up to five optional media strings for an item (outline link, voice text, PDF, video,
 * full view) and shows a bottom bar with one button per string that is present. Show enables only
 * the buttons whose strings are non-empty and hides the whole page when none are. Each button
 * opens the matching page through PageManager. The voice button is different: it fetches an audio
 * URL for the text, plays it and shows the text in a panel that CloseWin hides again.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using System;

namespace _Test.SyraTro
{
    /// <summary>
    /// Plain holder whose fields all default to null; a null or empty field means that media kind
    /// is absent and its button stays hidden.
    /// </summary>
    public class BottomInfoDateAPP
    {
        public string outLineUrlStr;
        public string voiceStr;
        public string pdfUrlStr;
        public string videoUrlStr;
        public string fullViewUrlStr;

        public BottomInfoDateAPP(string _outLineUrlStr = null, string _voiceStr= null, string _pdfUrlStr = null, string _videoUrlStr = null, string _fullViewUrlStr = null)
        {
            outLineUrlStr = _outLineUrlStr;
            voiceStr = _voiceStr;
            pdfUrlStr = _pdfUrlStr;
            videoUrlStr = _videoUrlStr;
            fullViewUrlStr = _fullViewUrlStr;
        }
    }

    public class BottomInfoPageAPP : BasePage
    {
        public static string PageName = "BottomInfoPageAPP";

        BottomInfoDateAPP bottomInfoDate;
        public Button outLineBtn;
        public Button voiceBtn;
        public Button pdfBtn;
        public Button videoBtn;
        public Button fullViewBtn;

        public GameObject textParentObj;
        public Text audioText;

        public Button closeWinBtn;

        /// <summary>
        /// Callback kept from Show and handed only to the full-view page.
        /// </summary>
        Action<object> actionHide = null;

        public void Awake()
        {
            // The voice text panel starts hidden and appears only after audio for the voice text
            // has been fetched.
            textParentObj.SetActive(false);
            closeWinBtn.onClick.AddListener(CloseWin);

            outLineBtn.onClick.AddListener(ClickOutlineBtn);
            voiceBtn.onClick.AddListener(ClickVoiceBtn);
            pdfBtn.onClick.AddListener(ClickPdfBtn);
            videoBtn.onClick.AddListener(ClickVideoBtn);
            fullViewBtn.onClick.AddListener(ClickFullViewBtn);
        }

        /// <summary>
        /// 关闭播放
        /// </summary>
        void CloseWin()
        {
            // Called by the close button and by Hide, so hiding the page also stops any voice
            // playback.
            textParentObj.SetActive(false);
            AudioManager.Instance.StopSound();
        }

        void ClickFullViewBtn()
        {
            // Each click handler repeats the empty check, so a button that shows for an empty
            // string still does nothing.
            if (string.IsNullOrEmpty(bottomInfoDate.fullViewUrlStr)) return;
            // Only the full-view page receives actionHide; the video, PDF and outline pages are
            // loaded without a callback.
            PageManager.Instance.LoadPage(Show360ImagePage.PageName, bottomInfoDate.fullViewUrlStr, actionHide);

        }

        void ClickVideoBtn()
        {
            if (string.IsNullOrEmpty(bottomInfoDate.videoUrlStr)) return;
            PageManager.Instance.LoadPage(VideoPlayerPage.PageName, bottomInfoDate.videoUrlStr);
        }

        void ClickPdfBtn()
        {
            if (string.IsNullOrEmpty(bottomInfoDate.pdfUrlStr)) return;
            PageManager.Instance.LoadPage(PreviewPDFPage.PageName, bottomInfoDate.pdfUrlStr);
        }

        void ClickVoiceBtn()
        {
            if (string.IsNullOrEmpty(bottomInfoDate.voiceStr)) return;
            // The voice text is converted to audio in the current language; nothing is shown until
            // that request calls back.
            NetApiFactory.GetFactor<TextToAudioNetApi>().GetAudioUrl(bottomInfoDate.voiceStr, GameManager.Instance.lan, (TextToAudioBackVO res) => {
                // The callback passed to PlaySound hides the text panel again; the text is set and
                // shown right after playback is started.
                AudioManager.Instance.PlaySound(res.url, false, () => { textParentObj.SetActive(false); });
                audioText.text = bottomInfoDate.voiceStr;
                textParentObj.SetActive(true);
            });
        }

        void ClickOutlineBtn()
        {
            if (string.IsNullOrEmpty(bottomInfoDate.outLineUrlStr)) return;
            PageManager.Instance.LoadPage(BrowserPageAPP.PageName, bottomInfoDate.outLineUrlStr);
        }

        public override void Show(object args, Action<object> action)
        {
            // args is expected to be a BottomInfoDateAPP; each button's visibility follows from
            // whether its string is non-empty.
            bottomInfoDate = args as BottomInfoDateAPP;
            voiceBtn.gameObject.SetActive(!string.IsNullOrEmpty(bottomInfoDate.voiceStr));
            outLineBtn.gameObject.SetActive(!string.IsNullOrEmpty(bottomInfoDate.outLineUrlStr));
            pdfBtn.gameObject.SetActive(!string.IsNullOrEmpty(bottomInfoDate.pdfUrlStr));
            videoBtn.gameObject.SetActive(!string.IsNullOrEmpty(bottomInfoDate.videoUrlStr));
            fullViewBtn.gameObject.SetActive(!string.IsNullOrEmpty(bottomInfoDate.fullViewUrlStr));

            // With no visible button the bar would be empty, so the page hides itself instead
            // (which also stops sound) and skips storing the callback.
            if(!outLineBtn.gameObject.activeSelf &&
                !voiceBtn.gameObject.activeSelf &&
                !pdfBtn.gameObject.activeSelf &&
                !videoBtn.gameObject.activeSelf &&
                !fullViewBtn.gameObject.activeSelf)
            {
                Hide();
                return;
            }
            
            // A null action keeps the callback from an earlier Show, so the full-view page may
            // still receive that older callback.
            if (action != null)
            {
                actionHide = action;
            }
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            // CloseWin runs first so the voice panel and sound are cleared before the page is
            // deactivated.
            CloseWin();
            gameObject.SetActive(false);
        }
    }
}
