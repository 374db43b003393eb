/*
 * Info panel for a panoramic image model. Show fills in the name, note and view count and turns
 * the audio and view buttons on or off. A model with neither a name nor a note hides the panel
 * instead.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class QJImagePage : BasePage
    {
        public new const string PageName = "QJImagePage";
        public Text imgNameText;
        public Text imgNoteText;
        public GameObject viewBtnObj;
        public Text viewImgCountText;
        public Button audioBtn;
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            QJImageModel qjImageModel = args as QJImageModel;
            // If args is not a QJImageModel, the panel is left as it is.
            if (qjImageModel == null)
                return;
            if (string.IsNullOrEmpty(qjImageModel.imgName) && string.IsNullOrEmpty(qjImageModel.note))
            {
                Hide();
                return;
            }
            gameObject.SetActive(true);
            AudioAndViewImageBtnStatus(qjImageModel);
            imgNameText.text = qjImageModel.imgName;
            imgNoteText.text = qjImageModel.note;
            viewImgCountText.text = qjImageModel.ViewImgCount.ToString();
        }

        private void AudioAndViewImageBtnStatus(QJImageModel qjImageModel)
        {
            // A zero audioId hides the audio button and a zero ViewImgCount hides the view button;
            // a count of 3 shows the view button and the text "3".
            if (qjImageModel.audioId == 0)
            {
                audioBtn.gameObject.SetActive(false);
            }
            else
            {
                audioBtn.gameObject.SetActive(true);
            }
            if (qjImageModel.ViewImgCount == 0)
            {
                viewBtnObj.SetActive(false);
            }
            else
            {
                viewBtnObj.SetActive(true);
            }
        }
    }
}
