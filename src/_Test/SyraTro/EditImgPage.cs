/*
 * Edits one image placed on an image slot, passed to Show as its controller. Show scales the
 * parent slot's size into the fixed map area and fills the name, note and audio controls from the
 * image's model. The buttons then open other pages, such as audio and image pickers, a list of
 * view images and tips, and write what those pages return back into the same model. Name edits are
 * sent to the server as soon as editing ends. Hide clears the controller, so every handler here
 * relies on Show having run first.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace _Test.SyraTro
{
    public class EditImgPage : BasePage
    {
        public static string PageName = "EditImgPage";

        /// <summary>
        /// Scale factor from the parent slot's size to the map's on-screen size; set in Show and
        /// passed to the map.
        /// </summary>
        private float ratio;
        private Vector2 originSize;
        private Vector2 slotMapSize;

        private QJImageMap imageMap;

        public QJImageSlotController currentImageController;

        public Button addCommodityBtn;
        public Button closeBtn;
        public Button addPreviewImgBtn;
        public Button addAudioBtn;
        public Button previewImgListBtn;
        public Button playAudioBtn;

        public InputField imgNameInput;
        public InputField imgNoteInput;

        private void Awake()
        {
            imageMap = GetComponentInChildren<QJImageMap>(true);
            // Read once here, so each Show scales from the slot's starting size and not from a
            // size an earlier Show may have left.
            originSize = imageMap.slot.sizeDelta;

            closeBtn.onClick.AddListener(Hide);

            addPreviewImgBtn.onClick.AddListener(OnAddPreImgBtnClicked);
            previewImgListBtn.onClick.AddListener(OnPreviewImgListBtnClicked);
            addAudioBtn.onClick.AddListener(OnAddAudio);
            playAudioBtn.onClick.AddListener(OnPlayAudio);

            imgNameInput.onEndEdit.AddListener(OnEndInputImgName);
            imgNoteInput.onEndEdit.AddListener(OnEndInputImgNote);
            imgNoteInput.interactable = false;
        }

        private void OnEndInputImgName(string value)
        {
            // The name is stored on the controller first, so the model sent in the update request
            // already carries the new name.
            currentImageController.SetName(value);
            NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id,
                currentImageController.GetModel<QJImageModel>(), () => { Debug.Log("更新名字成功"); });
        }

        private void OnEndInputImgNote(string value)
        {
            // The note is only stored on the controller; no update request is sent here.
            currentImageController.SetNote(value);
        }

        private void OnAddAudio()
        {
            // The current audio id is passed in so the picker can start from it. The callback
            // writes the chosen id and type back, and id 0 stands for no audio.
            PageManager.Instance.LoadPage(AudioBackPage.PageName, currentImageController.GetModel<QJImageModel>().audioId, (audio) =>
            {
                AudioBackVO audioBack = audio as AudioBackVO;

                currentImageController.SetAudio(audioBack.id, audioBack.audioType);
                playAudioBtn.gameObject.SetActive(audioBack.id != 0);
            });
        }

        private void OnPlayAudio()
        {
            AudioManager.Instance.PlaySound(currentImageController.GetModel<QJImageModel>().audioId, currentImageController.GetModel<QJImageModel>().audioType);
        }

        private void OnAddPreImgBtnClicked()
        {
            // Each pick appends a new view image to the model, creating the list on first use. The
            // tip then shows the new total, for example 3 after a third pick.
            PageManager.Instance.LoadPage(ImgBackPage.PageName, ImgBackPage.ShowType.ShowUser, (result) =>
            {
                var imgBackVo = result as ImgBackVO;
                var model = currentImageController.GetModel<QJImageModel>();
                if (model.viewImgList == null)
                {
                    model.viewImgList = new List<ViewImageModel>();
                }

                var viewImg = new ViewImageModel();
                viewImg.priveniaImgId = imgBackVo.id;
                viewImg.imgType = imgBackVo.imgType;
                viewImg.sceneImgId = currentImageController.GetModel<QJImageModel>().siteImgId; //设置观图绑定的场景图Id
                viewImg.url = imgBackVo.url;
                model.viewImgList.Add(viewImg);

                PageManager.Instance.LoadPage(TipPage.PageName, String.Format("添加成功，当前有[{0}]个观图", model.viewImgList.Count));
            });
        }

        private void OnPreviewImgListBtnClicked()
        {
            PageManager.Instance.LoadPage(ViewImageListPage.PageName, currentImageController);
        }

        public override void Show(object args, Action<object> _action)
        {
            gameObject.SetActive(true);
            // Show needs a QJImageSlotController as args; any other type makes this cast throw.
            currentImageController = (QJImageSlotController)args;
            ImageSlotController model =
                SlotManager.Instance.GetSlotController<ImageSlotController>(currentImageController.model.parentId);

            // The parent's longer side is fitted to the matching side of the original size.
            // Example: original 400x300 and parent 2000x1000 give ratio 2000/400 = 5 and a map
            // size of 400x200. A square parent takes the else branch.
            if (model.model.size.x > model.model.size.y)
            {
                ratio = model.model.size.x / originSize.x;
                slotMapSize = new Vector2(originSize.x, model.model.size.y / ratio);
            }
            else
            {
                ratio = model.model.size.y / originSize.y;
                slotMapSize = new Vector2(model.model.size.x / ratio, originSize.y);
            }

            imageMap.Init(ratio, slotMapSize, this);

            imgNameInput.text = currentImageController.GetModel<QJImageModel>().imgName;
            imgNoteInput.text = currentImageController.GetModel<QJImageModel>().note;

            long audioId = currentImageController.GetModel<QJImageModel>().audioId;
            // An audio id of 0 means the image has no audio, so the play button stays hidden.
            playAudioBtn.gameObject.SetActive(audioId != 0);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // After this, Show must run again before any button or input handler uses the
            // controller.
            currentImageController = null;

            imageMap.Hide();
        }
    }
}
