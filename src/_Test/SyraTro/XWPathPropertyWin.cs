/*
 * Shows the selected path's name, note, no-stop flag and audio for the path edit window, lets the
 * audio be previewed, and sends the name and note back to the server. Everything is read and
 * written through the parent window's selectedXWPathModel and selectedXWPathCtrl, so Show must be
 * called with a path selected, as XWPathEditWin.OnEdit checks.
 */
using UnityEngine;
using FENVALIX.ExhibitionHall;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class XWPathPropertyWin : MonoBehaviour
    {
        private XWPathEditWin parentPage;
        public Button closeBtn;
        public Button updateBtn;
        public InputField nameInput;
        public InputField noteInput;
        public Toggle audioEndStartToggle;
        public Text audioNameText;
        public Button auditionBtn;

        void Start()
        {
            closeBtn.onClick.AddListener(Hide);
            updateBtn.onClick.AddListener(OnUpdateBtn);
            auditionBtn.onClick.AddListener(OnAuditionBtn);

            // The toggle reacts through a PointerClick trigger rather than onValueChanged, and it
            // starts out not interactable.
            EventTriggerHelper.AddTrigger(audioEndStartToggle.gameObject, EventTriggerType.PointerClick,
                OnAudioEndStart);
            audioEndStartToggle.interactable = false;
        }

        public void Show(XWPathEditWin parentPage)
        {
            this.parentPage = parentPage;
            gameObject.SetActive(true);
            // Each time the window opens, both fields are filled from the model and made not
            // interactable.
            nameInput.interactable = false;
            noteInput.interactable = false;
            nameInput.text = parentPage.selectedXWPathModel.name;
            noteInput.text = parentPage.selectedXWPathModel.note;
            audioEndStartToggle.isOn = parentPage.selectedXWPathModel.isNoStop;
            // AudioManager writes the name of the path's audio into audioNameText.
            MonoSingleton<AudioManager>.Instance.SetAudioName(parentPage.selectedXWPathModel.audioId,
                parentPage.selectedXWPathModel.audioType, audioNameText);
        }

        private void OnAuditionBtn()
        {
            if (parentPage.selectedXWPathModel == null)
            {
                return;
            }
            
            MonoSingleton<AudioManager>.Instance.PlaySound(parentPage.selectedXWPathModel.audioId, parentPage.selectedXWPathModel.audioType,false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Closing also stops any preview started by the audition button.
            MonoSingleton<AudioManager>.Instance.StopSound();
        }

        private void OnUpdateBtn()
        {
            // The name and note are set on the controller before the request, so the model sent
            // carries them. The dropdown label is only updated after the server confirms.
            parentPage.selectedXWPathCtrl.SetName(nameInput.text);
            parentPage.selectedXWPathCtrl.SetNote(noteInput.text);
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPathNetApi>().UpdateData(parentPage.selectedXWPathModel,GameManager.Instance.currentExhibitionHall.id,()=>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                parentPage.UpdateDropName(nameInput.text);
            });
        }

        private void OnAudioEndStart(BaseEventData data)
        {
            // Stores the toggle's current state on the path as its no-stop flag.
            parentPage.selectedXWPathCtrl.SetNoStop(audioEndStartToggle.isOn);
        }
    }
}
