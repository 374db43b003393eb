/*
 * A navigation bar for the 2D image pages. Show builds a list of the image slot controllers in the
 * shown image's space that have a non-zero sortNum, sorted ascending, and locates the shown image
 * in it. The step buttons and the auto-play timer move curFaceIndex. Update2DImg then clamps the
 * index, picks one of three page types from the image's createType, and refreshes the step
 * buttons. A toggle plays or stops the current image's narration. Show must run before any
 * navigation, because only Show fills the list.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using FENVALIX.ExhibitionHall;
    using System.Linq;

    public class SiteImg2DCtrlPage : BasePage
    {
        public Toggle playAudioBtn;
        public Button messageBtn;
        public Button nextSlotBtn;
        public Button preSlotBtn;
        public Button fristSlotBtn;
        public Button lastSlotBtn;
        public Toggle autoPlayToggle;
        /// <summary>
        /// The toggle's "Background" image, hidden while auto-play is on.
        /// </summary>
        private Image autoPlayImg;
        /// <summary>
        /// Seconds since the last auto-advance; reset by toggling auto-play and by Hide.
        /// </summary>
        private float timer;
        public QJImageSlotController currentQJImage;
        List<QJImageSlotController> qjImgList = new List<QJImageSlotController>();
        /// <summary>
        /// Position of currentQJImage in qjImgList. It is -1 after Show when the image is not in
        /// the list, for example with sortNum 0; a later next press then lands on 0.
        /// </summary>
        private int curFaceIndex;
        public static string PageName { get {
                if (ExhibitionHallTool.IsMobilePlat) {
                    return "";
                }
                return "SiteImg2DCtrlPage";
            }
        }

        private void Start()
        {
            nextSlotBtn.onClick.AddListener(OnNextSlotBtnClicked);
            preSlotBtn.onClick.AddListener(OnPreSlotBtnClicked);
            fristSlotBtn.onClick.AddListener(OnFristSlotBtnClicked);
            lastSlotBtn.onClick.AddListener(OnLastSlotBtnClicked);
            autoPlayToggle.onValueChanged.AddListener(OnAutoPlay);
            autoPlayImg = autoPlayToggle.transform.Find("Background").GetComponent<Image>();
            playAudioBtn.onValueChanged.AddListener(PlayAudioBtn);
        }

        void PlayAudioBtn(bool _isOn)
        {
            // Any sound is stopped first, so turning the toggle off only stops playback. When the
            // narration ends, the toggle is set off, which calls this method again with false.
            long audioId = currentQJImage.GetModel<QJImageModel>().audioId;
            MonoSingleton<AudioManager>.Instance.StopSound();
            if (_isOn)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(audioId, "user", false, () =>
                {
                    playAudioBtn.isOn = false;
                });
            }
        }

        private void OnAutoPlay(bool value)
        {
            timer = 0;
            autoPlayImg.enabled = !value;
        }

        private void Update()
        {
            if (autoPlayToggle.isOn)
            {
                timer += Time.deltaTime;
                // Each interval moves one step forward. At the last index the clamp in Update2DImg
                // keeps the index there, so auto-play keeps reloading the last page until it is
                // turned off.
                if (timer> ExhibitionHallConst.AUTOPLAY_WAIT_SECOND)
                {
                    timer = 0;
                    curFaceIndex++;
                    Update2DImg();
                }
            }
        }


        public override void Show(object args,System.Action<object> action)
        {
            gameObject.SetActive(true);
            PageManager.Instance.UnLoadPage(CommodityUnitPage.PageName);
            ASlotControllerBase controller = (args as QJImageModel).controller;
            // Without a controller, the page stays visible but keeps its previous list and index.
            if (controller == null) return;
            currentQJImage = controller as QJImageSlotController;
            // The list is rebuilt only when the space differs from that of the list's first entry.
            GetQJImgsInCurrentSpace(currentQJImage.GetModel<QJImageModel>());
            curFaceIndex = qjImgList.IndexOf(currentQJImage);
            // Narration starts directly when the image has an audio id; with id 0 this only stops
            // any playing sound.
            PlayAudioBtn(currentQJImage.GetModel<QJImageModel>().audioId != 0);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            timer = 0;
            // Reset without the event, so a narration still playing cannot turn it off later and
            // reach PlayAudioBtn with currentQJImage null.
            playAudioBtn.SetIsOnWithoutNotify(false);
            currentQJImage = null;
            curFaceIndex = 0;
            qjImgList.Clear();
            // Setting isOn fires OnAutoPlay when the value changes, which zeroes the timer and
            // shows the toggle background again.
            autoPlayToggle.isOn = false;
        }

        private void OnLastSlotBtnClicked()
        {
            // Each manual jump turns auto-play off first, so the timer cannot advance right after
            // a button press.
            autoPlayToggle.isOn = false;
            // With an empty list this gives -1, and Update2DImg returns at once because the count
            // is 0.
            curFaceIndex = qjImgList.Count - 1;
            Update2DImg();
        }

        private void OnFristSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex = 0;
            Update2DImg();
        }

        private void OnNextSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex += 1;
            Update2DImg();
        }

        private void OnPreSlotBtnClicked()
        {
            autoPlayToggle.isOn = false;
            curFaceIndex -= 1;
            Update2DImg();
        }
        void Update2DImg()
        {
            if (qjImgList.Count == 0) return;
            // With 5 images, an index of 5 becomes 4 and an index of -1 becomes 0, so the step
            // buttons can never leave the list.
            curFaceIndex = Mathf.Clamp(curFaceIndex, 0, qjImgList.Count - 1);
            currentQJImage = qjImgList[curFaceIndex];
            QJIMageCreateType qjImageCreateType = currentQJImage.GetModel<QJImageModel>().createType;
            // ByDefault opens Show2DNonePage, ByMpanel opens Show2DOnePage, and every other type
            // opens Show2DMorePage.
            switch (qjImageCreateType)
            {
                case QJIMageCreateType.ByDefault:
                    PageManager.Instance.LoadPage(Show2DNonePage.PageName, currentQJImage.GetModel<QJImageModel>(), null);
                    break;
                case QJIMageCreateType.ByMpanel:
                    PageManager.Instance.LoadPage(Show2DOnePage.PageName, currentQJImage.GetModel<QJImageModel>(), null);
                    break;
                default:
                    PageManager.Instance.LoadPage(Show2DMorePage.PageName, currentQJImage.GetModel<QJImageModel>(), null);
                    break;
            }
            SetBtnStatus();
        }
        void SetBtnStatus()
        {
            // Only the previous and next buttons follow the index; the first and last buttons stay
            // interactable.
            preSlotBtn.interactable = curFaceIndex > 0;
            nextSlotBtn.interactable = curFaceIndex < qjImgList.Count - 1;
        }

        public void GetQJImgsInCurrentSpace(QJImageModel qJImageModel)
        {
            // The list is cached per space. For example, showing a second image from the same
            // space keeps the list, while an image from another space clears it and rebuilds it.
            if (qjImgList.Count > 0)
            {
                if (qjImgList[0].model.spaceId == qJImageModel.spaceId)
                {
                    return;
                }
                else
                {
                    qjImgList.Clear();
                }
            }
            qjImgList = SlotManager.Instance.GetSlotControllers<QJImageSlotController>(qJImageModel.spaceId);
            qjImgList = qjImgList.FindAll((slot) =>
            {
                // Images with sortNum 0 are left out of navigation entirely.
                return slot.GetModel<QJImageModel>().sortNum != 0;
            });
            qjImgList = qjImgList.OrderBy((slot) =>
            {
                return slot.GetModel<QJImageModel>().sortNum;
            }).ToList();
        }
    }
}
