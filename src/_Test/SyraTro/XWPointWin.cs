/*
 * Desktop panel for a tour point. TipXWPointInfo fills in the name and note, shows the audio
 * button and plays the audio only when the point has audio, then activates the panel. The audio
 * button fetches the point record again by netId and plays the fetched audio id. The return button
 * restores the camera saved before the point move and closes the panel.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class XWPointWin : MonoBehaviour
    {
        public Text imgNameText;
        public Text imgNoteText;

        public Button audioBtn;
        public Button returnBtn;
        public Button closeBtn;

        XWPointModel xwPointModel;

        private void Awake()
        {
            returnBtn.onClick.AddListener(OnClickReturnBtn);
            audioBtn.onClick.AddListener(OnClickAudioBtn);
            closeBtn.onClick.AddListener(OnClickCloseBtn);
        }

        private void OnToggleChanged(bool arg0)
        {
            gameObject.SetActive(arg0);
        }

        void OnClickAudioBtn()
        {
            if (xwPointModel == null) return;
            NetApiFactory.GetFactor<XWPointNetApi>().GetItem(xwPointModel.netId, (res) =>
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(res.audioId, "user");
            });
        }

        void OnClickCloseBtn()
        {
            gameObject.SetActive(false);
        }

        void OnClickReturnBtn()
        {
            GameManager.Instance.SwitchJoyCameraState(true);
            // LoadCameraTransInfo restores the transform that CommodityLinkType.MoveCameraPos
            // saved before it moved the camera.
            GameManager.Instance.LoadCameraTransInfo();
            //退出巡展模式
            GameManager.Instance.SwitchCameraStates(true);

            gameObject.SetActive(false);
        }

        internal void TipXWPointInfo(XWPointModel _xwPointModel)
        {
            if (_xwPointModel == null) return;

            xwPointModel = _xwPointModel;
            imgNameText.text = xwPointModel.name;
            imgNoteText.text = xwPointModel.note;
            // An audioId of 0 means the point has no audio, so the button is hidden and nothing
            // plays.
            if (xwPointModel.audioId == 0)
            {
                audioBtn.gameObject.SetActive(false);
            }
            else
            {
                audioBtn.gameObject.SetActive(true);
                MonoSingleton<AudioManager>.Instance.PlaySound(xwPointModel.audioId, "user");
            }

            gameObject.SetActive(true);
        }
    }
}
