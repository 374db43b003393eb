/*
 * Edits the roaming point selected on the parent RoamingEditPage. ShowPointData copies the point
 * model into the sliders, inputs and toggles, and opens a camera preview at the point's position
 * and rotation. Each change is written through RoamingPointController setters and then shown in
 * the preview. Show must run first, because every handler reads the parent page's selected point.
 * Save applies the typed height and delay to the model before sending it, and delete removes the
 * point from the server, the path and the point manager.
 */
namespace _Test.SyraTro
{
    using FENVALIX.ExhibitionHall;
    using UnityEngine;
    using UnityEngine.UI;

    using System;
    using UnityEngine.EventSystems;
    using Vector3 = UnityEngine.Vector3;

    /// <summary>
    /// 漫游点编辑页面，编辑相机高度，视野角度和朝向
    /// </summary>
    public class RoamingPointEditWin : MonoBehaviour
    {
        /// <summary>
        /// Created by ShowPointData and updated whenever height or rotation changes; Hide hides it.
        /// </summary>
        [HideInInspector]
        public PointPreviewCameraPage previewCameraPage;
        [HideInInspector]
        public RoamingEditPage parentPage;

        public Text pointName;
        public Text pointRotationYText;
        public Text pointRotationXText;

        public InputField delayTimeInput;

        public InputField heightInput;


        public Slider pointRotateYSlider;
        public Slider pointRotateXSlider;

        public Button closeBtn;
        public Button deletePointBtn;

        public Toggle soundEndedPlay;
        public Toggle jumpToNextPoint;

        public Text audioName;

        public Button audioSettingBtn;
        public Button auditionBtn;

        public Button saveDataBtn;

        /// <summary>
        /// Scratch vector for building a rotation with one axis changed before it is passed to
        /// SetRotation.
        /// </summary>
        private Vector3 rotationTmp = Vector3.zero;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            pointRotateYSlider.onValueChanged.AddListener(OnPointRotationSliderValueChangedY);
            pointRotateXSlider.onValueChanged.AddListener(OnPointRotationSliderValueChangedX);
            deletePointBtn.onClick.AddListener(OnDeletePointBtnClicked);

            EventTriggerHelper.AddTrigger(soundEndedPlay.gameObject, EventTriggerType.PointerUp, OnSoundEndedPlayClicked);
            EventTriggerHelper.AddTrigger(jumpToNextPoint.gameObject, EventTriggerType.PointerClick, OnJumpToggle);
            audioSettingBtn.onClick.AddListener(OnSelectAudioBtnClicked);
            auditionBtn.onClick.AddListener(OnAuditionBtnClicked);

            saveDataBtn.onClick.AddListener(OnSaveDataBtnClicked);
            // Both start disabled; OnSoundEndedPlayClicked checks the toggle's interactable state
            // and returns early while it is off.
            audioSettingBtn.interactable = false;
            soundEndedPlay.interactable = false;
        }

        public void Initlization()
        {
            gameObject.SetActive(false);
        }

        public void Hide()
        {
            // Stops any audition sound and hides the camera preview, if one was loaded, along with
            // the window.
            AudioManager.Instance.StopSound();
            if (previewCameraPage)
            {
                previewCameraPage.Hide();
            }
            gameObject.SetActive(false);
        }

        public void Show(RoamingEditPage parentPage, Action<object> action = null)
        {
            this.parentPage = parentPage;
            gameObject.SetActive(true);
            // Every handler depends on parentPage being assigned on the line above, before the
            // point data is shown.
            ShowPointData();
        }

        private void OnCloseBtnClicked()
        {
            // Tells the parent that the point is no longer selected before the window and preview
            // are hidden.
            parentPage.OnPointUnSelected();
            Hide();
        }

        #region 漫游点数据设置
        /// <summary>
        /// 暂停时间改变
        /// </summary>
        private void OnDelayTime1Changed(string value)
        {
            // Text that does not parse as a float keeps the model's stored delay, so a bad entry
            // cannot replace it.
            float rSetVal = 0;
            if (float.TryParse(value, out rSetVal))
            {
                (parentPage.selectedPointCtrl as RoamingPointController).SetDelay(rSetVal);
            }
            else
            {
                (parentPage.selectedPointCtrl as RoamingPointController).SetDelay(parentPage.selectedPointModel.delay);
            }
        }

        /// <summary>
        /// 相机高度输入框变化
        /// </summary>
        private void OnHeightInputValueChanged(string value)
        {
            // Text that is not an integer falls back to the model's stored height;
            // only whole numbers are accepted.
            int rSetVal = 0;
            if (int.TryParse(value, out rSetVal))
            {
                (parentPage.selectedPointCtrl as RoamingPointController).SetHeight(rSetVal);
            }
            else
            {
                (parentPage.selectedPointCtrl as RoamingPointController).SetHeight(parentPage.selectedPointModel.cameraHeight);
            }
            // Reads the model's position after SetHeight, so the preview moves to the height that
            // was just stored.
            previewCameraPage.UpdatePosition(parentPage.selectedPointModel.position);
        }

        /// <summary>
        /// 显示漫游点数据
        /// </summary>
        private void ShowPointData()
        {
            pointName.text = $"{parentPage.selectedPointModel.sort} 号点，设定朝向";
            // The ranges are set before the values, so the angles are clamped to -180..180 for Y
            // and -90..90 for X.
            pointRotateYSlider.maxValue = 180;
            pointRotateYSlider.minValue = -180;

            pointRotateXSlider.minValue = -90;
            pointRotateXSlider.maxValue = 90;
            pointRotateYSlider.value = Utils.CheckAngle(parentPage.selectedPointModel.rotation.y);
            pointRotateXSlider.value = Utils.CheckAngle(parentPage.selectedPointModel.rotation.x);
            // Labels round up to whole degrees; for example, 45.2 shows as 46 and -45.8 shows as
            // -45.
            pointRotationYText.text = $"{Math.Ceiling(pointRotateYSlider.value)}";
            pointRotationXText.text = $"{Math.Ceiling(pointRotateXSlider.value)}";

            pointRotateXSlider.interactable = true;
            deletePointBtn.interactable = true;
            // The toggle shows isNoStop == 1 as on; OnSoundEndedPlayClicked writes the flag back
            // in the opposite sense of isOn.
            soundEndedPlay.isOn = parentPage.selectedPointModel.isNoStop == 1;
            heightInput.text = parentPage.selectedPointModel.cameraHeight.ToString();
            // Audition is only possible when the point has a nonzero audio id.
            auditionBtn.interactable = parentPage.selectedPointModel.audioId != 0;
            delayTimeInput.text = parentPage.selectedPointModel.delay.ToString();
            AudioManager.Instance.SetAudioName(parentPage.selectedPointModel.audioId, parentPage.selectedPointModel.audioType, audioName);
            previewCameraPage = PageManager.Instance.LoadPage<PointPreviewCameraPage>(PointPreviewCameraPage.PageName, new PointPreviewCameraPage.PosRotData(parentPage.selectedPointModel.position, parentPage.selectedPointModel.rotation, Vector3.zero));
            jumpToNextPoint.isOn = parentPage.selectedPointModel.jumpToNext;
        }

        private void OnPointRotationSliderValueChangedY(float value)
        {
            // Only the Y angle changes; X and Z are copied from the model so the other axes are
            // kept.
            rotationTmp.Set(parentPage.selectedPointModel.rotation.x, value, parentPage.selectedPointModel.rotation.z);
            (parentPage.selectedPointCtrl as RoamingPointController).SetRotation(rotationTmp);

            pointRotationYText.text = $"{Math.Ceiling(value)}";

            // The preview reads the model's rotation after SetRotation, so it shows the value as
            // stored.
            previewCameraPage.UpdateRotation(parentPage.selectedPointModel.rotation);
        }

        private void OnPointRotationSliderValueChangedX(float value)
        {
            // Same as the Y handler, changing only X and keeping Y and Z from the model.
            rotationTmp.Set(value, parentPage.selectedPointModel.rotation.y, parentPage.selectedPointModel.rotation.z);
            (parentPage.selectedPointCtrl as RoamingPointController).SetRotation(rotationTmp);

            pointRotationXText.text = $"{Math.Ceiling(value)}";

            previewCameraPage.UpdateRotation(parentPage.selectedPointModel.rotation);
        }

        #endregion


        private void OnSoundEndedPlayClicked(BaseEventData action)
        {
            // Stores 0 when isOn is true and 1 otherwise. Unity sends pointer-up before the click
            // that flips the toggle, so isOn still holds the old state here.
            if (!soundEndedPlay.IsInteractable()) return;
            (parentPage.selectedPointCtrl as RoamingPointController).SetIsNoStop(soundEndedPlay.isOn ? 0 : 1);
        }

        private void OnJumpToggle(BaseEventData action)
        {
            (parentPage.selectedPointCtrl as RoamingPointController).SetJumpToNext(jumpToNextPoint.isOn);
        }

        /// <summary>
        /// 删除路径点
        /// </summary>
        private void OnDeletePointBtnClicked()
        {
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确认删除路径点？", (confirm) =>
            {
                // Nothing is removed unless the popup returns true.
                if (!(bool)confirm) return;

                // A mask page covers the UI while the remove request is pending and is unloaded in
                // the success callback.
                PageManager.Instance.LoadPage(UIMaskPage.PageName);
                NetApiFactory.GetFactor<RoamingPointNetApi>().Remove(parentPage.selectedPointModel.netId, () =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    // The local removal runs only after the server confirms. The path drops the
                    // point through the controller's model before selectedPointCtrl is nulled, and
                    // the remaining points are then re-sorted.
                    parentPage.selectedPathCtrl.DeletePoint(parentPage.selectedPointCtrl.model);
                    PointManager.Instance.DeletePoint(parentPage.selectedPointModel.netId);
                    PointManager.Instance.SortRomingPointByParentId(parentPage.selectedPathModel.pointList);
                    parentPage.selectedPointCtrl = null;
                    Hide();
                });
            });
        }

        /// <summary>
        /// 打开音频选择界面
        /// </summary>
        private void OnSelectAudioBtnClicked()
        {
            PageManager.Instance.LoadPage(AudioBackPage.PageName, null, (result) =>
            {
                // Casts the picked result to AudioBackVO, stores its id and type on the point, and
                // shows its name.
                AudioBackVO data = (AudioBackVO)result;
                (parentPage.selectedPointCtrl as RoamingPointController).SetAudio(data.id, data.audioType);
                AudioManager.Instance.SetAudioName(data.id, data.audioType, audioName);
                // Checked against the model after SetAudio, so a pick with id 0 disables audition.
                auditionBtn.interactable = parentPage.selectedPointModel.audioId != 0;
            });
        }

        private void OnAuditionBtnClicked()
        {
            AudioManager.Instance.PlaySound(parentPage.selectedPointModel.audioId, parentPage.selectedPointModel.audioType);
        }

        private void OnSaveDataBtnClicked()
        {
            // Applies the current input text to the model first, so the update sends the typed
            // height and delay; text that does not parse keeps the stored values.
            OnHeightInputValueChanged(heightInput.text);
            OnDelayTime1Changed(delayTimeInput.text);

            NetApiFactory.GetFactor<RoamingPointNetApi>().Update(GameManager.Instance.lan, parentPage.selectedPointModel, () =>
            {
                // The success tip appears only from the request's completion callback.
                PageManager.Instance.LoadPage(TipPage.PageName, "保存成功");
            });
        }
    }
}
