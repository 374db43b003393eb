using _Test.SyraTro;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Roaming Path Editing Window
/// </summary>
public class RoamingPathEditWin : MonoBehaviour
{
    /// <summary>
    /// Page for editing roaming paths
    /// </summary>
    private RoamingEditPage parentPage;

    /// <summary>
    /// Controller for the currently selected path
    /// </summary>
    private RoamingPathController pathController;

    /// <summary>
    /// Data structure for the currently selected path
    /// </summary>
    private RoamingPathModel pathModel;

    /// <summary>
    /// Camera height
    /// </summary>
    public InputField heightInput;

    /// <summary>
    /// Movement speed
    /// </summary>
    public InputField moveSpeedInput;

    /// <summary>
    /// Rotation speed
    /// </summary>
    public InputField rotateUsedTimeInput;

    /// <summary>
    /// Path name input field
    /// </summary>
    public InputField nameInput;

    /// <summary>
    /// Path Notes Input Field
    /// </summary>
    public InputField noteInput;

    /// <summary>
    /// Whether looping or not
    /// </summary>
    public Toggle loopToggle;

    /// <summary>
    /// Returns the value of the camera height
    /// </summary>
    public Text heightValue;

    /// <summary>
    /// Returns the value of movement speed
    /// </summary>
    public Text moveSpeedValue;

    /// <summary>
    /// Returns the value of rotation speed
    /// </summary>
    public Text rotateUsedTimeValue;

    /// <summary>
    /// Returns the name of the audio data
    /// </summary>
    public Text audioName;

    /// <summary>
    /// Audio Data Modification Button
    /// </summary>
    public Button audioSettingBtn;

    /// <summary>
    /// Button to play audio clip
    /// </summary>
    public Button auditionBtn;

    /// <summary>
    /// Closing the Settings window
    /// </summary>
    public Button closeBtn;

    /// <summary>
    /// Save Data
    /// </summary>
    public Button saveDataBtn;
    
    /// <summary>
    /// Selecting a roaming type
    /// </summary>
    public Toggle roamingTypeToggle_free;

    public Toggle roamingTypeToggle_auto;

    public Toggle hasAudioIdToggle;


    /// <summary>
    /// Audio末尾开始
    /// </summary>
    public Toggle audioEndStartToggle;

    /// <summary>
    /// Adding the event
    /// </summary>
    private void AddListener()
    {
        closeBtn.onClick.AddListener(OnCloseBtnClicked);

        saveDataBtn.onClick.AddListener(OnSaveDataBtnClicked);

        audioSettingBtn.onClick.AddListener(OnAudioSettingBtnClicked);

        auditionBtn.onClick.AddListener(OnAuditionBtnClicked);

        moveSpeedInput.onEndEdit.AddListener(OnCamMoveSpeedChanged);

        nameInput.onEndEdit.AddListener(OnNameInput);

        noteInput.onEndEdit.AddListener(OnNoteInput);

        loopToggle.onValueChanged.AddListener(OnLoopToggleValueChanged);


        // The roaming type toggles use a PointerClick trigger rather than onValueChanged, so
        // setting isOn from code in Show does not write back to the model.
        EventTriggerHelper.AddTrigger(roamingTypeToggle_free.gameObject, EventTriggerType.PointerClick,
            OnRoamingTypeToggle);
        EventTriggerHelper.AddTrigger(roamingTypeToggle_auto.gameObject, EventTriggerType.PointerClick,
            OnRoamingTypeToggle);

        EventTriggerHelper.AddTrigger(audioEndStartToggle.gameObject, EventTriggerType.PointerClick,
            OnAudioEndStart);
        
        
        // These stay locked until Show re-enables some of them; Show calls AddListener last, so
        // name, note, audio setting and roaming type remain non-interactive while the window is
        // open, and only the loop toggle, set interactable earlier in Show, is switched back off
        // here.
        nameInput.interactable = false;
        noteInput.interactable = false;
        loopToggle.interactable = false;
        audioSettingBtn.interactable = false;

        roamingTypeToggle_free.interactable = false;
        roamingTypeToggle_auto.interactable = false;
    }

    /// <summary>
    /// Removing the Event
    /// </summary>
    private void RemoveListener()
    {
        closeBtn.onClick.RemoveAllListeners();

        saveDataBtn.onClick.RemoveAllListeners();

        audioSettingBtn.onClick.RemoveAllListeners();

        auditionBtn.onClick.RemoveAllListeners();

        // heightInput has no onEndEdit listener added in AddListener; height is applied only by
        // the save button.
        heightInput.onEndEdit.RemoveAllListeners();

        moveSpeedInput.onEndEdit.RemoveAllListeners();

        nameInput.onEndEdit.RemoveAllListeners();

        noteInput.onEndEdit.RemoveAllListeners();

        loopToggle.onValueChanged.RemoveAllListeners();

        EventTriggerHelper.ClearTrigger(roamingTypeToggle_free.gameObject);
        EventTriggerHelper.ClearTrigger(roamingTypeToggle_auto.gameObject);

        EventTriggerHelper.ClearTrigger(audioEndStartToggle.gameObject);
    }

    /// <summary>
    /// Initialize Parameters
    /// </summary>
    /// <param name="_editPage"></param>
    public void Init(RoamingEditPage _editPage)
    {
        parentPage = _editPage;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Display Settings Window
    /// </summary>
    /// <param name="pathCtrl">The currently selected path</param>
    public void Show(RoamingPathController pathCtrl)
    {
        pathController = pathCtrl;
        pathModel = pathController.GetModel<RoamingPathModel>();
        
        gameObject.SetActive(true);
        
        heightInput.interactable = true;
        heightInput.text = pathModel.cameraHeight.ToString();

        moveSpeedInput.text = pathModel.speed.ToString();
        rotateUsedTimeInput.text = pathModel.rotateTime.ToString();

        nameInput.text = pathModel.name;
        noteInput.text = pathModel.note;

        rotateUsedTimeInput.interactable = true;
        loopToggle.interactable = true;
        loopToggle.isOn = pathModel.isRepeat;

        // experienceMode 1 means free roaming and any other value auto; OnRoamingTypeToggle writes
        // back 1 or 2.
        roamingTypeToggle_free.isOn = pathModel.experienceMode == 1;
        roamingTypeToggle_auto.isOn = pathModel.experienceMode != 1;

        MonoSingleton<AudioManager>.Instance.SetAudioName(pathModel.audioId, pathModel.audioType, audioName);
        // An audioId of 0 means no audio, so auditioning is disabled.
        auditionBtn.interactable = pathModel.audioId != 0;
        hasAudioIdToggle.isOn = pathModel.audioId != 0;

        audioEndStartToggle.isOn = pathModel.isNoStop;
        audioEndStartToggle.interactable = false;
        // Listeners are added on every Show and cleared on Hide, so each Show must be paired with
        // a Hide or handlers pile up.
        AddListener();
    }

    /// <summary>
    /// Hiding the Window
    /// </summary>
    public void Hide()
    {
        MonoSingleton<AudioManager>.Instance.StopSound();

        gameObject.SetActive(false);
        RemoveListener();
    }

    /// <summary>
    /// Setting camera height
    /// </summary>
    /// <param name="value">Camera height parameters</param>
    private void OnHeightInputValueChanged(string value)
    {
        if (int.TryParse(value, out int height))
        {
            parentPage.UpdatePathHeight(height);
        }
        else
        {
            // Invalid text reapplies the stored height, so the model keeps its previous value.
            parentPage.UpdatePathHeight(parentPage.selectedPathCtrl.GetModel<RoamingPathModel>().cameraHeight);
        }
    }

    /// <summary>
    /// Camera movement speed settings
    /// </summary>
    /// <param name="value">Camera movement speed parameters</param>
    private void OnCamMoveSpeedChanged(string value)
    {
        if (float.TryParse(value, out float speed))
        {
            parentPage.selectedPathCtrl.SetSpeed(speed);
        }
        else
        {
            parentPage.selectedPathCtrl.SetSpeed(parentPage.selectedPathCtrl.GetModel<RoamingPathModel>().speed);
        }
    }

    /// <summary>
    /// Setting the camera rotation speed
    /// </summary>
    /// <param name="value">相机旋转speed参数</param>
    private void OnRotateUsedChangedValue(string value)
    {
        if (float.TryParse(value, out float time))
        {
            parentPage.selectedPathCtrl.SetRotateTime(time);
        }
        else
        {
            parentPage.selectedPathCtrl.SetRotateTime(parentPage.selectedPathCtrl.GetModel<RoamingPathModel>().rotateTime);
        }
    }

    /// <summary>
    /// Setting the path name
    /// </summary>
    /// <param name="value">Path name parameters</param>
    private void OnNameInput(string value)
    {
        pathController.SetName(value);
        parentPage.updatePathDropDownItemName(value);
    }

    /// <summary>
    /// Setting path Notes
    /// </summary>
    /// <param name="value">Path Notes parameter</param>
    private void OnNoteInput(string value)
    {
        pathController.SetNote(value);
    }

    /// <summary>
    /// Setting Loop Playback
    /// </summary>
    /// <param name="value">Setting Loop Playback Parameters</param>
    private void OnLoopToggleValueChanged(bool value)
    {
        pathController.SetRepeat(value);
    }
    
    /// <summary>
    /// Selecting a roaming type
    /// </summary>
    /// <param name="data">参数</param>
    private void OnRoamingTypeToggle(BaseEventData data)
    {
        // Reads isOn when the click arrives; 1 is free, 2 is auto.
        pathController.SetExperienceMode(roamingTypeToggle_free.isOn ? 1 : 2);
    }
    
    /// <summary>
    /// Setting whether to start from the end of the audio
    /// </summary>
    /// <param name="data">参数</param>
    private void OnAudioEndStart(BaseEventData data)
    {
        pathController.SetNoStop(audioEndStartToggle.isOn);
    }

    /// <summary>
    /// Audio Data Setting Button Click event
    /// </summary>
    private void OnAudioSettingBtnClicked()
    {
        PageManager.Instance.LoadPage(AudioBackPage.PageName, null, (result) =>
        {
            // The audio page result is cast directly, so it must be an AudioBackVO.
            AudioBackVO audioVO = (AudioBackVO)result;
            pathController.SetAudio(audioVO.id, audioVO.audioType);
            MonoSingleton<AudioManager>.Instance.SetAudioName(audioVO.id, audioVO.audioType, audioName);
            auditionBtn.interactable = audioVO.id != 0;
            hasAudioIdToggle.isOn = audioVO.id != 0;
        });
    }

    /// <summary>
    /// Save Data
    /// </summary>
    private void OnSaveDataBtnClicked()
    {
        // int.Parse and float.Parse throw on empty or non-numeric text, so the update request is
        // not sent when either field is invalid.
        parentPage.UpdatePathHeight(int.Parse(heightInput.text));

        parentPage.selectedPathCtrl.SetRotateTime(float.Parse(rotateUsedTimeInput.text));
        // Sends selectedPathModel from the parent page, not this window's pathModel.
        NetApiFactory.GetFactor<RoamingPathNetApi>().Update(GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan, parentPage.selectedPathModel, () =>
        {
            Debug.Log("保存成功");
        });
    }

    /// <summary>
    /// Audio Button Click Event
    /// </summary>
    private void OnAuditionBtnClicked()
    {
        // Both the model captured by Show and the parent's currently selected model must have
        // audio before playing.
        if (pathModel.audioId == 0)
        {
            return;
        }

        if (parentPage.selectedPathCtrl.GetModel<RoamingPathModel>().audioId == 0)
        {
            return;
        }

        MonoSingleton<AudioManager>.Instance.PlaySound(pathModel.audioId, pathModel.audioType, false, null, null);
    }

    /// <summary>
    /// Button Click Event for Closing the Settings Window
    /// </summary>
    private void OnCloseBtnClicked()
    {
        Hide();
    }
}
