/*
 * Shows a panel with the name, note and optional audio of a viewpoint model passed to Show, and
 * gives camera control back when the panel is closed. Show fills in the texts and plays the clip
 * once. The audio button replays the same clip. The return button clears the stored camera
 * transform info, switches camera states back on and hides the panel.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CameraPositionInfotPage : BasePage
    {
        public new const string PageName = "CameraPositionInfotPage";
        public Text imgNameText;
        public Text imgNoteText;
        public Button audioBtn;
        public Button returnBtn;

        /// <summary>
        /// Set on each Show; it stays null when args is not an XWPointModel, and then the audio
        /// button does nothing.
        /// </summary>
        private XWPointModel xwPointModel;

        private void Awake()
        {
            returnBtn.onClick.AddListener(OnClickReturnBtn);
            audioBtn.onClick.AddListener(OnClickAudioBtn);
        }

        private void OnClickAudioBtn()
        {
            if (xwPointModel == null)
                return;
            MonoSingleton<AudioManager>.Instance.PlaySound(xwPointModel.audioId, "user");
        }

        private void OnClickReturnBtn()
        {
            if (FrontViewActive())
                GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.LoadCameraTransInfo(null);//置空
            GameManager.Instance.SwitchCameraStates(true);
            Hide();
        }

        private bool FrontViewActive()
        {
            return false;
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            xwPointModel = args as XWPointModel;
            if (xwPointModel == null)
                return;
            // An unnamed point falls back to its numeric network id, so a point with netId 42
            // shows "42".
            imgNameText.text = string.IsNullOrEmpty(xwPointModel.name) ? xwPointModel.netId.ToString() : xwPointModel.name;
            imgNoteText.text = string.IsNullOrEmpty(xwPointModel.note) ? "" : xwPointModel.note;
            // An audioId of 0 means there is no clip, so the button is hidden and nothing plays.
            if (xwPointModel.audioId == 0)
            {
                audioBtn.gameObject.SetActive(false);
            }
            else
            {
                audioBtn.gameObject.SetActive(true);
                MonoSingleton<AudioManager>.Instance.PlaySound(xwPointModel.audioId, "user");
            }
        }
    }
}
