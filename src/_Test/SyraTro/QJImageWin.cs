/*
 * Displays an image's name and note with an optional audio button and a view-count badge.
 * TipImageInfo stores the model in currentModel, starts its audio at once when audioId is nonzero,
 * and then fills the panel. The audio button, wired in Awake, later works on that same stored
 * model, stopping whatever is playing or replaying its sound.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class QJImageWin : MonoBehaviour
    {
        public Text imgNameText;
        public Text imgNoteText;
        public GameObject viewBtnObj;
        public Text viewImgCountText;
        public Button audioBtn;

        /// <summary>
        /// Last model passed to TipImageInfo and read by the audio button handler; it stays null
        /// until the first call, which makes a click do nothing.
        /// </summary>
        private QJImageModel currentModel;

        private void Awake()
        {
            audioBtn.onClick.AddListener(OnClickPlayAudio);
        }

        private void OnClickPlayAudio()
        {
            if (currentModel == null)
            {
                return;
            }

            // The check covers any sound, not only this model's, so a click while another sound
            // plays only stops that sound.
            if (MonoSingleton<AudioManager>.Instance.SoundIsPlaying())
            {
                MonoSingleton<AudioManager>.Instance.StopSound();
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(currentModel.audioId, "user");
            }
        } 

        public void TipImageInfo(QJImageModel qJImageModel)
        {
            if (qJImageModel == null)
            {
                return;
            }

            currentModel = qJImageModel;
            if (currentModel.audioId != 0)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(currentModel.audioId, "user");
            }
            InitInfo(qJImageModel);
        }

        private void InitInfo(QJImageModel qjImageModel)
        {
            string imgName = qjImageModel.imgName;
            string note = qjImageModel.note;
            // With both strings empty the panel hides, but currentModel and any audio started in
            // TipImageInfo stay as they are.
            if (string.IsNullOrEmpty(imgName) && string.IsNullOrEmpty(note))
            {
                gameObject.SetActive(false);
                return;
            }

            AudioAndViewImageBtnStatus(qjImageModel);

            imgNameText.text = imgName;
            imgNoteText.text = note;
            gameObject.SetActive(true);
        }

        private void AudioAndViewImageBtnStatus(QJImageModel qjImageModel)
        {
            if (qjImageModel.audioId == 0)
            {
                audioBtn.gameObject.SetActive(false);
            }
            else
            {
                audioBtn.gameObject.SetActive(true);
            }

            // viewNum 0 hides the view button; for example, viewNum 3 shows it labelled "3".
            if (qjImageModel.viewNum == 0)
            {
                viewBtnObj.SetActive(false);
            }
            else
            {
                viewBtnObj.SetActive(true);
                viewImgCountText.text = qjImageModel.viewNum.ToString();
            }
        }
    }
}
