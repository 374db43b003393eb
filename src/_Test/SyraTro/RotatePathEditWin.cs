/*
 * An editor window for rotate paths. A dropdown lists the existing rotate paths, paths are added
 * and removed through RotatePathNetApi, and edits to the fields are passed to the selected path's
 * controller. Show takes over from RoamingEditPage: it registers this window's point click and
 * move listeners, unregisters the parent's, and hides the roaming points; Hide undoes all of that.
 * Picking a path shows its start and center point markers and fills the fields. Clicking one of
 * those markers opens RotatePointEditWin for it. The selected path model and controller are the
 * shared state that every handler reads, and they are cleared whenever the selection changes.
 */
namespace _Test.SyraTro
{
    using FENVALIX.ExhibitionHall;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class RotatePathEditWin : MonoBehaviour
    {
        /// <summary>
        /// Set by Show, since Init is empty. Hide calls Register on it, so Show must run before
        /// Hide.
        /// </summary>
        private RoamingEditPage parentPage;

        public RotatePointEditWin rotatePointEditWin;
        public Button closeBtn;
        public Button addPathBtn;
        public Button deletePathBtn;
        public Dropdown pathDropDown;
        public InputField nameInput;
        public InputField noteInput;
        public InputField radiusInput;
        public InputField moveAngleInput;
        public InputField speedInput;
        public Toggle repeatToggle;
        public Toggle directionToggle;
        public Toggle faceCenter;
        public Toggle experienceModeToggle_free;
        public Toggle experienceModeToggle_enforce;
        public Toggle audioEndStart;
        public Button audioSettingBtn;
        public Button auditionBtn;
        public Text audioName;
        public Button saveDataBtn;

        /// <summary>
        /// The path being edited. It is null while the placeholder entry is chosen. The field
        /// handlers write their values through this controller.
        /// </summary>
        private RotatePathController selectedRotatePathCtrl;
        private RotatePathModel selectedRotatePathModel;
        /// <summary>
        /// The marker most recently clicked, passed on to rotatePointEditWin.
        /// </summary>
        private ABasePointController pointCtrl;
        private ABasePointModel pointModel;
        /// <summary>
        /// Filled in InitParam from the selected path's point ids. UpdateRadius and
        /// OnMouseScrollEnd use them.
        /// </summary>
        private RotateStartPointModel startPointModel;
        private RotateCenterPointModel centerPointModel;

        private void Start()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
            addPathBtn.onClick.AddListener(OnAddPath);
            deletePathBtn.onClick.AddListener(OnDeletePath);
            pathDropDown.onValueChanged.AddListener(OnPathDropDown);
            nameInput.onEndEdit.AddListener(OnNameInput);
            noteInput.onEndEdit.AddListener(OnNoteInput);
            radiusInput.onEndEdit.AddListener(OnRadiusInput);
            moveAngleInput.onEndEdit.AddListener(OnMoveAngleInput);
            speedInput.onEndEdit.AddListener(OnSpeedInput);
            audioSettingBtn.onClick.AddListener(OnAudioSettingBtn);
            auditionBtn.onClick.AddListener(OnAuditionBtn);
            saveDataBtn.onClick.AddListener(OnSaveDataBtnClicked);


            // Toggles are wired to PointerClick rather than onValueChanged, so assigning isOn in
            // InitParam does not call back into the controller. experienceModeToggle_enforce gets
            // no trigger, so only clicks on the free toggle set the mode.
            EventTriggerHelper.AddTrigger(repeatToggle.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnRepeatToggleClicked);

            EventTriggerHelper.AddTrigger(directionToggle.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnDirectionToggle);

            EventTriggerHelper.AddTrigger(faceCenter.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnFaceCenterToggle);

            EventTriggerHelper.AddTrigger(experienceModeToggle_free.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnExperienceModelToggleClicked);
            EventTriggerHelper.AddTrigger(audioEndStart.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, OnAudioEndStart);

            // The child editor is initialised first; after that this window hides itself until
            // Show is called.
            rotatePointEditWin.Init(this);
            gameObject.SetActive(false);
            // These controls are disabled here. ComponentActive only switches the angle,
            // direction, speed and delete controls.
            nameInput.interactable = false;
            noteInput.interactable = false;
            repeatToggle.interactable = false;
            experienceModeToggle_enforce.interactable = false;
            experienceModeToggle_free.interactable = false;
            audioSettingBtn.interactable = false;
            audioEndStart.interactable = false;
        }

        /// <summary>
        /// Register and UnRegister must pass the same method groups so that RemoveListener matches
        /// AddListener. Show and Hide call them as a pair.
        /// </summary>
        private void Register()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.AddListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        private void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.RemoveListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        public void Init(RoamingEditPage parentPage)
        {

        }

        /// <summary>
        /// Reacts only to clicks raised by a SelectPointAbility. It opens the point editor on the
        /// clicked marker, marks that marker selected and marks the selected path's other marker
        /// unselected. Any controller that is not a start point is handled as a center point. The
        /// lookup of the other marker uses selectedRotatePathModel's ids.
        /// </summary>
        private void RecivePointClickEvent(object obj)
        {
            PointerEvent pointerEvent = obj as PointerEvent;

            if (pointerEvent.sender is SelectPointAbility)
            {
                ABasePointModel pointModel = (pointerEvent.sender as SelectPointAbility).model;
                this.pointModel = pointModel;
                this.pointCtrl = this.pointModel.controller;
                rotatePointEditWin.Show(pointCtrl);

                if (this.pointCtrl is RotateStartPointController)
                {
                    (this.pointCtrl as RotateStartPointController).Selected();
                    PointManager.Instance.GetPointController<RotateCenterPointController>(selectedRotatePathModel.centerPointNetId).UnSelected();
                }
                else
                {
                    (this.pointCtrl as RotateCenterPointController).Selected();
                    PointManager.Instance.GetPointController<RotateStartPointController>(selectedRotatePathModel.startPointNetId).UnSelected();
                }
            }
        }

        private void RecivePointMoveEvent(object obj)
        {
            // Only a Transform payload is handled. The preview camera follows the moved point, and
            // the radius field is recomputed from the point models.
            if (obj is Transform)
            {
                if (rotatePointEditWin.pointPreviewCameraPage != null)
                {
                    rotatePointEditWin.pointPreviewCameraPage.UpdatePosition((obj as Transform).position);
                }
                UpdateRadius();
            }
        }

        public void Show(RoamingEditPage parentPage)
        {
            Register();
            // The radius is derived from the distance between the two points, so it can only be
            // viewed here.
            radiusInput.interactable = false;
            this.parentPage = parentPage;
            // The parent stops listening while this window owns the point events; Hide
            // re-registers it.
            this.parentPage.UnRegister();

            if (parentPage.selectedPathModel != null)
            {
                foreach (var item in parentPage.selectedPathModel.pointList)
                {
                    PointManager.Instance.GetPointController<RoamingPointController>(item)?.SetDisplayView(false);
                }
            }

            gameObject.SetActive(true);
            // The editing controls stay disabled until a path is added or picked from the
            // dropdown.
            ComponentActive(false);
            UpdateDropDwon();
        }

        public void Hide()
        {
            // Undoes Show: listeners are removed, audition audio stops, the parent listens again,
            // the point editor closes, and the roaming points reappear.
            UnRegister();
            AudioManager.Instance.StopSound();
            parentPage.Register();
            rotatePointEditWin.Hide();

            if (parentPage.selectedPathModel != null)
            {
                foreach (var item in parentPage.selectedPathModel.pointList)
                {
                    PointManager.Instance.GetPointController<RoamingPointController>(item)?.SetDisplayView(true);
                }
            }

            // The current path's markers are hidden and the selection is cleared, so the next Show
            // starts with nothing selected.
            if (selectedRotatePathModel != null)
            {
                PointManager.Instance.GetPointController<RotateStartPointController>(selectedRotatePathModel.startPointNetId)?.SetDisplayView(false);
                PointManager.Instance.GetPointController<RotateCenterPointController>(selectedRotatePathModel.centerPointNetId)?.SetDisplayView(false);
                selectedRotatePathModel = null;
                selectedRotatePathCtrl = null;
            }

            gameObject.SetActive(false);
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        /// <summary>
        /// 添加路径
        /// </summary>
        private void OnAddPath()
        {
            // Hides the markers of the previously selected path before the new path replaces it as
            // the selection.
            if (selectedRotatePathModel != null)
            {
                PointManager.Instance.GetPointController<RotateStartPointController>(selectedRotatePathModel.startPointNetId)?.SetDisplayView(false);
                PointManager.Instance.GetPointController<RotateCenterPointController>(selectedRotatePathModel.centerPointNetId)?.SetDisplayView(false);
                selectedRotatePathCtrl = null;
                selectedRotatePathModel = null;
            }

            // x comes from the current space position, z from the top position, and y from the
            // default camera height scaled by 0.001. For example, a height of 1600 gives y = 1.6.
            Vector3 pos = new Vector3(Singleton<ExhibitionHallHelper>.Instance.GetCurrentSpacePos().x, ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight * 0.001f, Singleton<ExhibitionHallHelper>.Instance.GetCurrentTopPos().z);

            long startPointId = ExhibitionHallTool.NewId();
            long centerPointId = ExhibitionHallTool.NewId();

            // Both points start at the same position, so the radius of a new path shows 0.00 until
            // a point is moved.
            RotateStartPointModel startPoint = new RotateStartPointModel(startPointId, pos, Vector3.zero, ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight, true, 1);
            RotateCenterPointModel centerPoint = new RotateCenterPointModel(centerPointId, pos, Vector3.zero, ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight, true, 2);

            // The sort number is appended to the default name and code. With sort 3, both strings
            // end in "3".
            int sort = PathManager.Instance.GetNewSortNum<RotatePathController>();

            RotatePathModel pathModel = new RotatePathModel(ExhibitionHallConst.USER_DEFAULT_DATA.rotateRouteName + sort, "旋转路径备注", "xzlj" + sort, sort, startPointId, centerPointId, 0, (float)ExhibitionHallConst.USER_DEFAULT_DATA.rotateRouteSpeed, false, 1, true, true, 90, GameManager.Instance.cameraRig, true, GameManager.Instance.lan);

           
            // The mask page blocks input while the request runs. The points and the path are
            // created locally only after the server answers, and that response is handed to
            // SetData.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<RotatePathNetApi>().AddPath(pathModel,GameManager.Instance.currentExhibitionHall.id,GameManager.Instance.lan,(res) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                PointManager.Instance.CreatePoint(centerPoint);
                PointManager.Instance.CreatePoint(startPoint);

                selectedRotatePathCtrl = PathManager.Instance.CreatePath(pathModel) as RotatePathController;

                selectedRotatePathCtrl.SetData(res);

                selectedRotatePathModel = (selectedRotatePathCtrl.model as RotatePathModel);

                UpdateDropDwon();
                ComponentActive(true);
                // Index 0 is the placeholder, so with n rotate paths the value n is the last entry
                // in sort order. Assigning a new value raises onValueChanged, which runs
                // OnPathDropDown and fills the fields for that entry.
                pathDropDown.value = PathManager.Instance.GetPathControllers<RotatePathController>().Count;

                // Applies the parent's current marker scale to the newly created markers.
                OnMouseScrollEnd(parentPage.curPointScale);
            });
        }

        /// <summary>
        /// 删除路径
        /// </summary>
        private void OnDeletePath()
        {
            // Nothing is selected, so there is nothing to delete.
            if (this.selectedRotatePathModel == null)
            {
                return;
            }

            // The callback receives the popup's answer as an object that is cast to bool. Only a
            // confirmation continues.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确认删除路径？", (confirm) =>
            {
                if (!(bool)confirm)
                {
                    return;
                }

                PageManager.Instance.LoadPage(UIMaskPage.PageName);
                // The local points and path are removed only after the server delete succeeds.
                NetApiFactory.GetFactor<RotatePathNetApi>().Remove(selectedRotatePathModel.netId, () =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    PointManager.Instance.DeletePoint(selectedRotatePathModel.startPointNetId);
                    PointManager.Instance.DeletePoint(selectedRotatePathModel.centerPointNetId);
                    PathManager.Instance.DeletePath(selectedRotatePathModel.netId);

                    selectedRotatePathCtrl = null;
                    selectedRotatePathModel = null;
                    rotatePointEditWin?.pointPreviewCameraPage?.gameObject.SetActive(false);
                    rotatePointEditWin.gameObject.SetActive(false);

                    // After the dropdown is rebuilt, setting the value to count selects the last
                    // remaining path, or the placeholder when none remain. For example, if two
                    // paths are left, index 2 is selected.
                    int count = PathManager.Instance.GetPathControllers<RotatePathController>().Count;

                    ComponentActive(count > 0);
                    UpdateDropDwon();
                    pathDropDown.value = count;
                });
            });
        }

        /// <summary>
        /// 切换路径
        /// </summary>
        /// <param name="index"></param>
        private void OnPathDropDown(int index)
        {
            // Index 0 is the placeholder, so the controls are enabled only for a real path.
            ComponentActive(index > 0);

            if (selectedRotatePathModel != null)
            {
                PointManager.Instance.GetPointController<RotateStartPointController>(selectedRotatePathModel.startPointNetId)?.SetDisplayView(false);
                PointManager.Instance.GetPointController<RotateCenterPointController>(selectedRotatePathModel.centerPointNetId)?.SetDisplayView(false);
                selectedRotatePathCtrl = null;
                selectedRotatePathModel = null;
            }

            // Every option is built as PathDropDownData in UpdateDropDwon, which this cast relies
            // on. Inside the callback, value equals index.
            var pathDropDownData = pathDropDown.options[pathDropDown.value] as PathDropDownData;

            // The placeholder carries no model, so the window is left with nothing selected.
            if (pathDropDownData.pathModel == null)
            {
                return;
            }

            // Any open point editor and preview belong to the previous path, so they are closed.
            rotatePointEditWin?.pointPreviewCameraPage?.gameObject.SetActive(false);
            rotatePointEditWin.gameObject.SetActive(false);

            selectedRotatePathModel = pathDropDownData.pathModel as RotatePathModel;
            selectedRotatePathCtrl = selectedRotatePathModel.controller as RotatePathController;
            PointManager.Instance.GetPointController<RotateStartPointController>(selectedRotatePathModel.startPointNetId)?.SetDisplayView(true);
            PointManager.Instance.GetPointController<RotateCenterPointController>(selectedRotatePathModel.centerPointNetId)?.SetDisplayView(true);
            InitParam();
        }

        /// <summary>
        /// Copies the selected model into the UI, then loads its start and center point models so
        /// the radius and marker scale can be computed. Audition is enabled only when audioId is
        /// non-zero.
        /// </summary>
        private void InitParam()
        {
            nameInput.text = selectedRotatePathModel.name;
            noteInput.text = selectedRotatePathModel.note;
            moveAngleInput.text = selectedRotatePathModel.angle.ToString();
            speedInput.text = selectedRotatePathModel.speed.ToString();
            repeatToggle.isOn = selectedRotatePathModel.isRepeat;
            directionToggle.isOn = selectedRotatePathModel.direction;
            faceCenter.isOn = selectedRotatePathModel.faceCenter;
            // Exactly one of the two mode toggles is on for mode 1 or 2. For any other value, both
            // are off.
            experienceModeToggle_free.isOn = selectedRotatePathModel.experienceMode == 1;
            experienceModeToggle_enforce.isOn = selectedRotatePathModel.experienceMode == 2;
            audioEndStart.isOn = selectedRotatePathModel.isNoStop;
            AudioManager.Instance.SetAudioName(selectedRotatePathModel.audioId, selectedRotatePathModel.audioType, audioName);
            auditionBtn.interactable = selectedRotatePathModel.audioId != 0;

            startPointModel = PointManager.Instance.GetPointModel<RotateStartPointModel>(selectedRotatePathModel.startPointNetId);
            centerPointModel = PointManager.Instance.GetPointModel<RotateCenterPointModel>(selectedRotatePathModel.centerPointNetId);
            UpdateRadius();
            OnMouseScrollEnd(parentPage.curPointScale);
        }

        /// <summary>
        /// Rebuilds the options from scratch. A placeholder with a null model comes first, followed
        /// by the rotate paths ordered by sort, so option i holds the i-th path for i ≥ 1.
        /// </summary>
        private void UpdateDropDwon()
        {
            var pathModel = PathManager.Instance.GetModels<RotatePathModel>().OrderBy(slot => slot.sort).ToList();

            var dropDownOption = new System.Collections.Generic.List<Dropdown.OptionData>();
            dropDownOption.Add(new PathDropDownData("请选择路径", null));

            foreach (var item in pathModel)
            {
                dropDownOption.Add(new PathDropDownData(item.name, item));
            }

            pathDropDown.ClearOptions();
            pathDropDown.AddOptions(dropDownOption);
        }

        private void OnNameInput(string value)
        {
            if (selectedRotatePathCtrl == null)
            {
                return;
            }

            // Both the option text and the caption are updated, so the new name appears without
            // rebuilding the dropdown.
            selectedRotatePathCtrl.SetName(value);

            pathDropDown.options[pathDropDown.value].text = value;
            pathDropDown.captionText.text = value;
        }

        private void OnNoteInput(string value)
        {
            selectedRotatePathCtrl.SetNote(value);
        }

        private void OnRadiusInput(string value)
        {
            selectedRotatePathCtrl.SetRadius(float.Parse(value));
        }

        private void OnMoveAngleInput(string value)
        {
            // Angles above 360 are capped and written back to the field. For example, 450 becomes
            // 360. No lower bound is applied.
            float _value = float.Parse(value);

            if (_value > 360)
            {
                _value = 360f;
                moveAngleInput.text = _value + "";
            }
            selectedRotatePathCtrl.SetMoveAngle(_value);
        }

        private void OnSpeedInput(string value)
        {
            selectedRotatePathCtrl.SetSpeed(float.Parse(value));
        }

        private void OnAudioSettingBtn()
        {
            // The audio page returns an AudioBackVO. Its id and type go to the controller, its
            // name to the label, and audition is enabled.
            PageManager.Instance.LoadPage<AudioBackPage>(AudioBackPage.PageName, null, (audioBackVo) =>
            {
                var vo = audioBackVo as AudioBackVO;
                selectedRotatePathCtrl.SetAudio(vo.id, vo.audioType);

                audioName.text = vo.name;
                auditionBtn.interactable = true;
            });
        }

        private void OnAuditionBtn()
        {
            if (selectedRotatePathModel == null)
            {
                return;
            }

            // Plays whatever audio the selected model currently holds, including one chosen
            // moments earlier through OnAudioSettingBtn.
            AudioManager.Instance.PlaySound(selectedRotatePathModel.audioId, selectedRotatePathModel.audioType);
        }

        private void OnSaveDataBtnClicked()
        {
            if (selectedRotatePathModel == null)
            {
                return;
            }

            // The field handlers in this window only call controller setters. This button sends
            // the whole selected model, with the current hall id, to the server and shows a tip
            // when it succeeds.
            NetApiFactory.GetFactor<RotatePathNetApi>().Update(selectedRotatePathModel, GameManager.Instance.currentExhibitionHall.id, () =>
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "保存成功");
            });
        }

        private void OnRepeatToggleClicked(UnityEngine.EventSystems.BaseEventData data)
        {
            // Reads isOn inside the click handler and passes it on. With no path selected, the
            // null-conditional skips the call.
            selectedRotatePathCtrl?.SetRepeat(repeatToggle.isOn);
        }

        private void OnDirectionToggle(UnityEngine.EventSystems.BaseEventData data)
        {
            selectedRotatePathCtrl?.SetDirection(directionToggle.isOn);
        }

        private void OnFaceCenterToggle(UnityEngine.EventSystems.BaseEventData data)
        {
            selectedRotatePathCtrl?.SetFaceCenter(faceCenter.isOn);
        }

        private void OnExperienceModelToggleClicked(UnityEngine.EventSystems.BaseEventData data)
        {
            // 1 自由，2 强制
            selectedRotatePathCtrl?.SetExperienceModel(experienceModeToggle_free.isOn ? 1 : 2);
        }

        private void OnAudioEndStart(UnityEngine.EventSystems.BaseEventData data)
        {
            selectedRotatePathCtrl.SetNoStop(audioEndStart.isOn);
        }

        /// <summary>
        /// Switches only these four controls. Name, note and the other controls disabled in Start
        /// are not touched.
        /// </summary>
        private void ComponentActive(bool value)
        {
            moveAngleInput.interactable = value;
            directionToggle.interactable = value;
            deletePathBtn.interactable = value;
            speedInput.interactable = value;
        }

        public void UpdateRadius()
        {
            // The radius is the straight-line distance between the start and center positions,
            // with two decimals. For example, points 3 apart in x and 4 apart in z give "5.00".
            if (startPointModel != null && centerPointModel != null)
            {
                radiusInput.text = Vector3.Distance(startPointModel.position, centerPointModel.position).ToString("f2");
            }
        }

        /// <summary>
        /// Applies a marker scale to both points of the selected path. It is called after a path is
        /// added or selected with the parent's current scale, and is public for callers outside
        /// this window.
        /// </summary>
        public void OnMouseScrollEnd(float scale)
        {
            // Returns when the window is hidden or when no path or point models are loaded,
            // because the casts below need both controllers.
            if (!gameObject.activeSelf || selectedRotatePathModel == null || startPointModel == null || centerPointModel == null)
            {
                return;
            }

            (startPointModel.controller as RotateStartPointController).SetScale(scale);
            (centerPointModel.controller as RotateCenterPointController).SetScale(scale);
        }
    }
}
