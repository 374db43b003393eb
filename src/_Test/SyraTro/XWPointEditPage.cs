/*
 * Drives a top-down editor for the exhibition hall's camera points ("XW points"). Show saves the
 * current camera, moves it to a top-down view, loads the point controllers from PointManager and
 * subscribes to pointer-down and point-move notifications. Selecting a point fills the form and
 * places a preview camera at that point. Rotation sliders and the show toggle apply at once; the
 * other fields apply only when the update button sends the point to the server. Add and delete go
 * through XWPointNetApi before changing local state, and XWPointMeditor builds new point models
 * from user defaults placed on the floor of the space that contains them.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Page whose selection state (selectedPointCtrl and selectedPointModel) is shared by every
    /// handler; most handlers return early when nothing is selected.
    /// </summary>
    public class XWPointEditPage : BasePage
    {
        public static string PageName = "PathPoint/XWPointEditPage";

        public XWPathEditWin xwPathEditWin;
        public XWPointSelectWin xwPointHanderWin;

        public Button closeBtn;
        public Button addPointBtn;
        public Button deletePointBtn;
        public Button updatePointBtn;
        public Button audioSettingBtn;
        public Button auditionBtn;
        public Button setColorBtn;
        public Button xwPathMgrBtn;

        public InputField radisInput;
        public InputField groundHeightInput;
        public InputField heightInput;
        public InputField nameInput;
        public InputField noteInput;
        public InputField stopTimeInput;

        public Slider rotXSlider;
        public Slider rotYSlider;

        public Toggle isShowToggle;
        public Toggle audioStopMoveToggle;

        public RawImage previewImg;

        /// <summary>
        /// Top-down camera pose, recomputed in Show each time the page opens.
        /// </summary>
        private Vector3 topDownPos;
        private Vector3 topDownRotation;
        private Vector3 roomSize;
        private Vector3 roomPos;
        /// <summary>
        /// Scratch vector reused by both rotation drag handlers; because Vector3 is a struct, Set
        /// changes this field in place.
        /// </summary>
        private Vector3 pointRotTmp;
        private Vector3 cameraRigPosTmp = Vector3.zero;

        public Text colorText;
        public Text audioIdText;
        public Text rotX;
        public Text rotY;

        /// <summary>
        /// Per-frame pan offsets written by Update while the right mouse button is held; the
        /// starting values are overwritten before use.
        /// </summary>
        private float xPos;
        /// <summary>
        /// Scroll and pan speeds start at these defaults and are recomputed from camera height by
        /// OnMouseScrollEnd after the first top-down move.
        /// </summary>
        private float mouseScrollSpeed = 17f;

        private float tlSpeedX = 5f;
        private float tlSpeedY = 5f;
        private float yPos = 1f;
        private float zPos = 1f;

        /// <summary>
        /// Camera height last captured; marker scale is this times pointScale, so a height of 20
        /// gives a scale of 1.0.
        /// </summary>
        [HideInInspector] public float curCameraPosY;
        [HideInInspector] public readonly float pointScale = 0.05f;

        /// <summary>
        /// Rig pose recorded once the top-down move in Show completes.
        /// </summary>
        [HideInInspector] public Vector3 originPos;
        [HideInInspector] public Vector3 originRot;
        /// <summary>
        /// True while the wheel is turning, so Update can call OnMouseScrollEnd exactly once on the
        /// first frame without scroll input.
        /// </summary>
        private bool isScroll;
        private PointPreviewCamera previewCam;

        /// <summary>
        /// Reloaded from PointManager in Show, after add and after delete, and cleared in Hide.
        /// </summary>
        [HideInInspector] public List<XWPointController> XWPointList = new List<XWPointController>();

        /// <summary>
        /// Set together on selection and cleared together after a delete; a null controller means
        /// no selection.
        /// </summary>
        [HideInInspector] public XWPointController selectedPointCtrl;
        [HideInInspector] public XWPointModel selectedPointModel;

        /// <summary>
        /// Wires all UI listeners once for the life of the component; selection-dependent state is
        /// reset separately in Show.
        /// </summary>
        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            addPointBtn.onClick.AddListener(OnAddPointBtnClicked);
            deletePointBtn.onClick.AddListener(OnDeletePointBtnClicked);
            updatePointBtn.onClick.AddListener(OnUpdatePointBtnClicked);
            setColorBtn.onClick.AddListener(OnSetColorClicked);
            xwPathMgrBtn.onClick.AddListener(OnXWPathMgrBtnClicked);

            radisInput.onEndEdit.AddListener(OnRadisInput);
            heightInput.onEndEdit.AddListener(OnHeightInput);
            groundHeightInput.onEndEdit.AddListener(OnGroundHeightInput);
            nameInput.onEndEdit.AddListener(OnNameInput);
            noteInput.onEndEdit.AddListener(OnNoteInput);
            stopTimeInput.onEndEdit.AddListener(OnDelayInput);

            // Pitch is limited to -90..90 and yaw to -180..180; model angles pass through
            // Utils.CheckAngle before they are assigned here.
            rotXSlider.minValue = -90;
            rotXSlider.maxValue = 90;
            rotYSlider.minValue = -180;
            rotYSlider.maxValue = 180;

            // Rotation is applied on Drag, not onValueChanged, so setting slider values in
            // OnPointSelected does not write a rotation back to the point.
            EventTriggerHelper.AddTrigger(rotXSlider.gameObject, EventTriggerType.Drag, OnRotXInputDrag);
            EventTriggerHelper.AddTrigger(rotYSlider.gameObject, EventTriggerType.Drag, OnRotYInputDrag);
            // A click on the stop-time field writes the current state of audioStopMoveToggle to
            // the selected point.
            EventTriggerHelper.AddTrigger(stopTimeInput.gameObject, EventTriggerType.PointerClick, OnStopTimeToggleClicked);

            audioSettingBtn.onClick.AddListener(OnAudioSettingBtnClicked);
            auditionBtn.onClick.AddListener(OnAudiotionBtnClicked);

            isShowToggle.onValueChanged.AddListener(OnChangePointIsShow);
        }

        /// <summary>
        /// Called at the end of Show; paired with UnRegister, which runs in Hide and when the path
        /// manager window opens.
        /// </summary>
        public void Register()
        {
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.AddListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.RemoveListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        /// <summary>
        /// Acts only when the sender is a SelectPointAbility. All markers are unselected first so
        /// that only the new point stays highlighted; the controller is taken from the model's
        /// controller reference.
        /// </summary>
        void RecivePointClickEvent(object obj)
        {
            PointerEvent pointerEvent = obj as PointerEvent;
            if (pointerEvent.sender is SelectPointAbility)
            {
                foreach (var xwPoint in XWPointList)
                {
                    xwPoint.UnSelected();
                }

                XWPointModel model = (pointerEvent.sender as SelectPointAbility).model as XWPointModel;
                selectedPointModel = model;
                selectedPointCtrl = model.controller as XWPointController;
                OnPointSelected();
            }
        }

        /// <summary>
        /// When a point's Transform is posted after a move, the preview camera follows that point's
        /// camera position.
        /// </summary>
        void RecivePointMoveEvent(object obj)
        {
            if (obj is Transform)
            {
                XWPointView view = (obj as Transform).GetComponent<XWPointView>();
                previewCam.UpdatePosition((view.model as XWPointModel).GetCameraPosition());
            }
        }

        /// <summary>
        /// Expects selectedPointCtrl, selectedPointModel and previewCam to be set; previewCam is
        /// created in Show. It stops audio from any earlier point, enables the edit controls and
        /// copies every model field into the form.
        /// </summary>
        public void OnPointSelected()
        {
            AudioManager.Instance.StopSound();

            selectedPointCtrl.Selected();
            deletePointBtn.interactable = true;
            previewCam.gameObject.SetActive(true);
            previewImg.gameObject.SetActive(true);
            ComponentActive(true);

            // The preview pose comes from PointManager using the floor height of the space that
            // contains the point's camera position.
            Vector3 previewPos = Singleton<PointManager>.Instance.GetXWPos(selectedPointModel,
                SpaceManager.Instance.GetCurSpaceFloorHeight(selectedPointModel.GetCameraPosition()));
            previewCam.UpdatePosRot(previewPos, selectedPointModel.rotation);

            radisInput.text = selectedPointModel.radius.ToString();
            // The height is shown rounded up, so 1599.2 appears as 1600.
            heightInput.text = Math.Ceiling(selectedPointModel.cameraHeight).ToString();
            groundHeightInput.text = selectedPointModel.effectHeight.ToString();
            nameInput.text = selectedPointModel.name;
            noteInput.text = selectedPointModel.note;

            // The model stores these flags as 1 or 0; only 1 turns a toggle on.
            isShowToggle.isOn = selectedPointModel.isDisplay == 1;
            audioStopMoveToggle.isOn = selectedPointModel.isNoStop == 1;

            stopTimeInput.text = selectedPointModel.delay.ToString();

            colorText.text = selectedPointModel.color;

            // The raw string is always shown, but it is tinted only when it parses as an HTML
            // color.
            if (ColorUtility.TryParseHtmlString(selectedPointModel.color, out Color newCol))
            {
                colorText.color = newCol;
            }

            rotXSlider.value = Utils.CheckAngle(selectedPointModel.rotation.x);
            rotX.text = Math.Ceiling(Utils.CheckAngle(selectedPointModel.rotation.x)).ToString();
            rotYSlider.value = Utils.CheckAngle(selectedPointModel.rotation.y);
            rotY.text = Math.Ceiling(Utils.CheckAngle(selectedPointModel.rotation.y)).ToString();

            AudioManager.Instance.SetAudioName(selectedPointModel.audioId, selectedPointModel.audioType, audioIdText);
            // A point with audioId 0 has no audio, so audition stays disabled.
            auditionBtn.interactable = selectedPointModel.audioId != 0;

            xwPointHanderWin.Refresh();
        }

        /// <summary>
        /// Writes the display flag straight to the controller, without waiting for the update
        /// button.
        /// </summary>
        private void OnChangePointIsShow(bool value)
        {
            if (selectedPointCtrl != null)
            {
                selectedPointCtrl.SetIsShow(value ? 1 : 0);
            }
        }

        private void OnStopTimeToggleClicked(BaseEventData data)
        {
            if (selectedPointCtrl != null)
            {
                selectedPointCtrl.SetIsNoStop(audioStopMoveToggle.isOn ? 1 : 0);
            }
        }

        /// <summary>
        /// A null color is treated as an empty string, and the picker opens only when the current
        /// color parses.
        /// </summary>
        void OnSetColorClicked()
        {
            if (selectedPointCtrl == null)
            {
                return;
            }

            string colorString = selectedPointModel.color ?? "";
            Debug.Log("colorString:" + colorString);
            if (ColorUtility.TryParseHtmlString(colorString, out Color setColor))
            {
                // The picker result is cast to Color and written as #RRGGBBAA, so pure red becomes
                // "#FF0000FF". Only colorText changes here; OnUpdatePointBtnClicked later reads
                // colorText.color to commit it.
                PageManager.Instance.LoadPage(ColorSelectPage.PageName, setColor, result =>
                {
                    string newColorHex = "#" + ColorUtility.ToHtmlStringRGBA((Color)result);
                    if (ColorUtility.TryParseHtmlString(newColorHex, out Color newCol))
                    {
                        colorText.text = newColorHex;
                        colorText.color = newCol;
                    }
                });
            }
        }

        /// <summary>
        /// Stops this page from handling clicks and moves while the path window, which receives
        /// this page, is open.
        /// </summary>
        private void OnXWPathMgrBtnClicked()
        {
            UnRegister();
            xwPathEditWin.Show(this);
        }

        /// <summary>
        /// Opens the editor: it hides commodity models, computes the top-down pose, loads the
        /// points, moves the camera and then clears the selection.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

            //打开相位点管理页面时-隐藏商品模型
            SelectObjectManager.Instance.SetActive(false);

            topDownPos = Singleton<ExhibitionHallHelper>.Instance.GetCurrentTopPos();
            topDownRotation = new Vector3(90, 0, 0);

            xwPointHanderWin.Init(this);
            XWPointList = Singleton<PointManager>.Instance.GetPointControllers<XWPointController>();
            // The preview camera is created from its Resources prefab on the first Show and reused
            // afterwards; it stays hidden until a point is selected.
            if (previewCam == null)
            {
                previewCam = Instantiate(Resources.Load<GameObject>(PointPreviewCamera.PrefabName))
                    .GetComponent<PointPreviewCamera>();
            }

            previewCam.gameObject.SetActive(false);
            previewImg.gameObject.SetActive(false);

            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false);
            // The camera state is saved before it is switched, so OnCloseBtnClicked can restore it
            // with ResetCameraToOrigin.
            GameManager.Instance.SaveCameraTransInfo();
            GameManager.Instance.SwitchCameraStates(false);
            GameManager.Instance.SwitchJoyCameraState(false);
            // This callback runs after the top-down move. It records height and origin, then
            // OnMouseScrollEnd sets the speeds and marker scale for that height.
            GameManager.Instance.ChangeCameraPosRot(topDownPos, topDownRotation, true, pos =>
            {
                curCameraPosY = GameManager.Instance.cameraRig.camera.transform.position.y;

                originPos = GameManager.Instance.cameraRig.position;
                originRot = GameManager.Instance.cameraRig.rotation.eulerAngles;
                this.OnMouseScrollEnd();
            });

            foreach (XWPointController xwPoint in XWPointList)
            {
                xwPoint.SetDisplayView(true);
                xwPoint.UnSelected();
            }

            selectedPointCtrl = null;
            selectedPointModel = null;
            deletePointBtn.interactable = false;
            ComponentActive(false);

            // ComponentActive does not touch these four controls, so they stay non-interactive
            // after Show.
            audioSettingBtn.interactable = false;
            nameInput.interactable = false;
            noteInput.interactable = false;
            audioStopMoveToggle.interactable = false;
            Register();
        }

        /// <summary>
        /// Enables or disables the controls that need a selected point.
        /// </summary>
        private void ComponentActive(bool active)
        {
            auditionBtn.interactable = active;
            radisInput.interactable = active;
            groundHeightInput.interactable = active;
            heightInput.interactable = active;
            rotXSlider.interactable = active;
            rotYSlider.interactable = active;
            setColorBtn.interactable = active;
            isShowToggle.interactable = active;
            updatePointBtn.interactable = active;
        }

        private void SetColor(string color)
        {
        }

        /// <summary>
        /// Hides the markers, empties the list, unsubscribes, restores the commodity models and
        /// stops audio. It does not restore the camera; OnCloseBtnClicked does that before calling
        /// Hide.
        /// </summary>
        public override void Hide()
        {
            foreach (XWPointController xwPoint in XWPointList)
            {
                xwPoint.SetDisplayView(false);
            }

            XWPointList.Clear();

            previewCam.gameObject.SetActive(false);
            previewImg.gameObject.SetActive(false);
            gameObject.SetActive(false);

            UnRegister();

            //关闭相位点页面-打开商品模型
            SelectObjectManager.Instance.SetActive(true);
            
            AudioManager.Instance.StopSound();
        }

        /// <summary>
        /// Undoes Show's camera and ceiling switches in reverse order, returns to TopBarPage, then
        /// hides this page.
        /// </summary>
        void OnCloseBtnClicked()
        {
            GameManager.Instance.ResetCameraToOrigin();
            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.SwitchCameraStates(true);
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true);
            PageManager.Instance.LoadPage("TopBarPage");
            Hide();
        }

        /// <summary>
        /// Builds a default point at the camera rig's x/z. A UI mask blocks input while the request
        /// runs, and the local controller is created only in the success callback.
        /// </summary>
        void OnAddPointBtnClicked()
        {
            XWPointModel model = XWPointMeditor.CreatePoint(true, false);

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPointNetApi>().AddPoint(model, GameManager.Instance.currentExhibitionHall.id,
                xwPointBackVO =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    selectedPointCtrl = Singleton<PointManager>.Instance.CreatePoint(model) as XWPointController;
                    // The server reply is merged after the controller exists; the list is then
                    // reloaded so the new point is included.
                    Singleton<PointManager>.Instance.UpdateData(xwPointBackVO);
                    selectedPointModel = model;

                    XWPointList = Singleton<PointManager>.Instance.GetPointControllers<XWPointController>();

                    (model.controller as XWPointController).SetScale(curCameraPosY * pointScale);

                    foreach (var xwPoint in XWPointList)
                    {
                        xwPoint.UnSelected();
                    }

                    // The new point is scaled to the current camera height, and all markers are
                    // unselected first, so it becomes the only highlighted point.
                    OnPointSelected();

                    xwPointHanderWin.Refresh();
                });
        }

        /// <summary>
        /// Deletes the selected point after a confirmation popup; the point whose netId equals
        /// PointManager's zeroXWPointNetId is refused with a tip.
        /// </summary>
        void OnDeletePointBtnClicked()
        {
            if (selectedPointCtrl == null)
            {
                return;
            }
            if (selectedPointModel.netId == Singleton<PointManager>.Instance.zeroXWPointNetId)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "零号相位点不可删除");
                return;
            }
            PageManager.Instance.LoadPage(PopWinPage.PageName, "您确定要删除相位点吗？", confirm =>
            {
                if ((bool) confirm)
                {
                    NetApiFactory.GetFactor<XWPointNetApi>()
                        .Remove(selectedPointModel.netId, () =>
                        {
                            // The order matters: DeleteRelateCommodity and the path loop both read
                            // selectedPointModel, so the selection is cleared only at the end.
                            Singleton<PointManager>.Instance.DeletePoint(selectedPointModel.netId);
                            ComponentActive(false);
                            deletePointBtn.interactable = false;
                            previewCam.gameObject.SetActive(false);
                            previewImg.gameObject.SetActive(false);

                            DeleteRelateCommodity();

                            XWPointList = Singleton<PointManager>.Instance.GetPointControllers<XWPointController>();
                            xwPointHanderWin.Refresh();

                            // Each path controller drops the deleted point.
                            foreach (XWPathController pathController in Singleton<PathManager>.Instance
                                         .GetPathControllers<XWPathController>())
                            {
                                pathController.DeletePoint(selectedPointModel);
                            }

                            selectedPointCtrl = null;
                            selectedPointModel = null;
                        });
                }
            });
        }

        /// <summary>
        /// Copies the form into the selected point, then sends it to the server with the hall id
        /// and language. int.Parse and float.Parse throw FormatException on empty or non-numeric
        /// text.
        /// </summary>
        void OnUpdatePointBtnClicked()
        {
            if (selectedPointModel == null)
            {
                return;
            }

            // The radius goes to the model directly, while the other fields go through the
            // controller.
            selectedPointModel.SetRadius(int.Parse(radisInput.text));
            selectedPointCtrl.SetCameraHeight(float.Parse(heightInput.text));
            selectedPointCtrl.SetEffectHeight(float.Parse(groundHeightInput.text));
            selectedPointCtrl.SetName(nameInput.text);
            selectedPointCtrl.SetNote(noteInput.text);
            selectedPointCtrl.SetDelay(int.Parse(stopTimeInput.text));
            // The color is taken from colorText's tint, which is the value set by
            // OnSetColorClicked or OnPointSelected.
            selectedPointCtrl.SetColor("#" + ColorUtility.ToHtmlStringRGBA(colorText.color));

            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<XWPointNetApi>()
                .UpdatePoint(selectedPointModel, GameManager.Instance.currentExhibitionHall.id, GameManager.Instance.lan,
                    () =>
                    {
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                        PageManager.Instance.LoadPage<TipPage>(TipPage.PageName, "保存成功");
                    });
        }

        /// <summary>
        /// 删除与此相位点关联的商品
        /// </summary>
        void DeleteRelateCommodity()
        {
            //删除与此相位点有关的跳转
            List<TriggerSlotController> relateCommdoityCtrls = SlotManager.Instance.GetCommodityByLinkType(ExhibitionHallTool.GetTriggerTypeIdByName("站内跳转"))
                .FindAll(controller => controller.GetModel<TriggerModel>().typeValue == selectedPointModel.netId.ToString());
            // Removes each trigger slot whose link type is the named jump type and whose typeValue
            // equals this point's netId as a string.
            foreach (TriggerSlotController commController in relateCommdoityCtrls)
            {
                SlotManager.Instance.DeleteSlot(commController.model.id);
            }
        }

        void OnRadisInput(string value)
        {
            int.TryParse(value, out int radis);
        }

        /// <summary>
        /// Moves the preview to the typed height scaled by 0.001, so 1600 becomes y = 1.6; the
        /// model itself is unchanged until update.
        /// </summary>
        void OnHeightInput(string value)
        {
            Vector3 pos = selectedPointModel.position.SetY(int.Parse(heightInput.text) * 0.001f);
            previewCam.UpdatePosition(pos);
        }

        void OnGroundHeightInput(string value)
        {
        }

        void OnNameInput(string value)
        {
        }

        void OnNoteInput(string value)
        {
        }

        void OnDelayInput(string value)
        {
        }

        /// <summary>
        /// Keeps the model's y and z and replaces only pitch; the label shows it rounded up and the
        /// preview turns with it.
        /// </summary>
        void OnRotXInputDrag(BaseEventData data)
        {
            if (selectedPointCtrl == null)
            {
                return;
            }

            float rotX = rotXSlider.value;
            pointRotTmp.Set(rotX, selectedPointModel.rotation.y, selectedPointModel.rotation.z);
            selectedPointCtrl.SetRotation(pointRotTmp);
            this.rotX.text = Math.Ceiling(rotX).ToString();
            previewCam.UpdateRotation(pointRotTmp);
        }

        /// <summary>
        /// Keeps the model's x and z and replaces only yaw.
        /// </summary>
        void OnRotYInputDrag(BaseEventData data)
        {
            if (selectedPointCtrl == null)
            {
                return;
            }

            float rotY = rotYSlider.value;
            pointRotTmp.Set(selectedPointModel.rotation.x, rotY, selectedPointModel.rotation.z);
            selectedPointCtrl.SetRotation(pointRotTmp);
            this.rotY.text = Math.Ceiling(rotY).ToString();
            previewCam.UpdateRotation(pointRotTmp);
        }

        /// <summary>
        /// Opens the audio picker. An id of 0 means no audio and shows the "not set" label;
        /// audition is enabled from the model's audioId after SetAudio.
        /// </summary>
        void OnAudioSettingBtnClicked()
        {
            if (selectedPointCtrl == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择一个路径点");
                return;
            }

            PageManager.Instance.LoadPage(AudioBackPage.PageName, null, audioBackVo =>
            {
                AudioBackVO audioBackVO = audioBackVo as AudioBackVO;
                selectedPointCtrl.SetAudio(audioBackVO.id, audioBackVO.audioType);
                string audioName = audioBackVO.id == 0 ? "未设置" : audioBackVO.name;
                audioIdText.text = audioName;
                auditionBtn.interactable = selectedPointModel.audioId != 0;
            });
        }

        /// <summary>
        /// Plays the selected point's audio with its stored type.
        /// </summary>
        void OnAudiotionBtnClicked()
        {
            if (selectedPointModel == null)
            {
                return;
            }

            AudioManager.Instance.PlaySound(selectedPointModel.audioId, selectedPointModel.audioType);
        }

        /// <summary>
        /// The wheel moves the rig vertically by scroll times mouseScrollSpeed. At height 20 the
        /// speed is 6, so a scroll of 0.1 raises the rig by 0.6.
        /// </summary>
        private void Update()
        {
            var mouseScroll = Input.GetAxis("Mouse ScrollWheel");
            if (mouseScroll != 0)
            {
                cameraRigPosTmp.Set(GameManager.Instance.cameraRig.position.x,
                    GameManager.Instance.cameraRig.position.y + mouseScroll * mouseScrollSpeed,
                    GameManager.Instance.cameraRig.position.z);
                GameManager.Instance.cameraCtrl.cameraRig.position = cameraRigPosTmp;
                isScroll = true;
            }
            else
            {
                if (isScroll)
                {
                    isScroll = false;
                    OnMouseScrollEnd();
                }
            }

            // While the right button is held, the rig moves against the mouse along this page
            // transform's right and forward axes.
            if (Input.GetMouseButton(1))
            {
                xPos = tlSpeedX * Input.GetAxis("Mouse X");
                yPos = tlSpeedY * Input.GetAxis("Mouse Y");
                GameManager.Instance.cameraCtrl.cameraRig.position -= transform.right * xPos + transform.forward * yPos;
            }
        }

        /// <summary>
        /// Scales navigation and markers to camera height. At y = 20 the pan speed is 1, the scroll
        /// speed is 6 and the marker scale is 1.0, so higher views move faster and draw larger
        /// markers.
        /// </summary>
        public void OnMouseScrollEnd()
        {
            curCameraPosY = GameManager.Instance.cameraRig.position.y;
            tlSpeedX = curCameraPosY * 0.05f;
            tlSpeedY = curCameraPosY * 0.05f;
            mouseScrollSpeed = curCameraPosY * 0.3f;

            UpdatePointScale(curCameraPosY * pointScale);
        }

        /// <summary>
        /// Applies one scale to every loaded point controller.
        /// </summary>
        private void UpdatePointScale(float scale)
        {
            foreach (XWPointController controller in XWPointList)
            {
                controller.SetScale(scale);
            }
        }
    }

    /// <summary>
    /// Builds new camera point models from ExhibitionHallConst user defaults; the name uses the
    /// default name plus sortNum and the code is "xwd" plus sortNum.
    /// </summary>
    public static class XWPointMeditor
    {
        /// <summary>
        /// Builds a model only and sends nothing to the server. The zero point sits at the center
        /// x/z of the zero space's bounds with sortNum 0; other points sit at the camera rig's x/z.
        /// </summary>
        public static XWPointModel CreatePoint(bool showView, bool isZeroPoint)
        {
            float floorHeight = 0;

            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;

            int sortNum = Singleton<PointManager>.Instance.GetNewSortNum<XWPointController>();

            if (isZeroPoint)
            {
                SpaceSlotController spaceCtrl = SpaceManager.Instance.GetZeroSpace();
                pos = new Vector3(spaceCtrl.GetModel<SpaceSlotModel>().bounds.center.x, 1.5f,
                    spaceCtrl.GetModel<SpaceSlotModel>().bounds.center.z);
                sortNum = 0;
            }
            else
            {       
                pos = new Vector3(GameManager.Instance.cameraRig.position.x,
                    ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeHeight * 0.001f,
                    GameManager.Instance.cameraRig.position.z);
            }

            // 获取所属空间
            SpaceSlotController spaceSlotController = SpaceManager.Instance.GetSpaceInfoContainsPosition(pos);
            // The y used above only serves the space lookup; the final y is the containing space's
            // floor height times 0.001, or 0 when no space contains the point.
            floorHeight = spaceSlotController == null ? 0 : spaceSlotController.GetModel<SpaceSlotModel>().floorHeight;
            pos = pos.SetY(floorHeight * 0.001f);

            // The model keeps the raw floor height, and its camera height is that floor height
            // plus the default node height.
            var model = new XWPointModel(
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeName + sortNum,
                string.Format("xwd{0}", sortNum),
                sortNum,
                0,
                1,
                floorHeight,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeColor,
                floorHeight + ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeHeight,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeRadius,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeStopTime,
                1,
                pos,
                rot,
                showView,
                GameManager.Instance.lan)
            {
                jumpToNext = true
            };

            return model;
        }
        
        /// <summary>
        /// 用户在路径点创建的时候所自动添加的路径点
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rot"></param>
        /// <param name="onComplete"></param>
        public static void CreatePoint(Vector3 pos, Vector3 rot, System.Action<XWPointBackVO> onComplete)
        {   
            // Unlike the first overload, the floor height is fixed at 0, the view starts hidden,
            // and jumpToNext is left at the model's own value. The local point is created only
            // after the server accepts it, then onComplete runs if it is given.
            int sortNum = Singleton<PointManager>.Instance.GetNewSortNum<XWPointController>();
            
            int floorHeight = 0;
            var model = new XWPointModel(
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeName + sortNum,
                string.Format("xwd{0}", sortNum),
                sortNum,
                0,
                1,
                floorHeight,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeColor,
                floorHeight + ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeHeight,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeRadius,
                ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeStopTime,
                1,
                pos,
                rot,
                false,
                GameManager.Instance.lan);
            
            NetApiFactory.GetFactor<XWPointNetApi>().AddPoint(model, GameManager.Instance.currentExhibitionHall.id,
                xwPointBackVO =>
                {   
                    Singleton<PointManager>.Instance.CreatePoint(model);
                    if (null != onComplete)
                    {
                        onComplete(xwPointBackVO);
                    }
                });
        }

        /// <summary>
        /// Performs the same lookup as CreatePoint and returns the raw floor height without the
        /// 0.001 scaling, or 0 when no space contains pos.
        /// </summary>
        public static float GetFloorHeight(Vector3 pos)
        {
            SpaceSlotController spaceSlotController = SpaceManager.Instance.GetSpaceInfoContainsPosition(pos);
            return spaceSlotController == null ? 0 : spaceSlotController.GetModel<SpaceSlotModel>().floorHeight;
        }
    }
}
