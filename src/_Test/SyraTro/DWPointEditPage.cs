/*
 * Drives an editing screen for camera-position points. Show puts the camera in a straight-down
 * view, shows every DWPointController and listens for point click and move notifications; Hide and
 * the close button undo this. Selecting a point, by clicking it or adding one, goes through
 * OnPointSelected, which highlights the point, fills the height field and angle sliders, and aims
 * the preview camera from it. The sliders and height field then drive the selected controller and
 * the preview camera. Update zooms and pans the camera rig with the mouse and, once a zoom stops,
 * rescales every point to the new camera height.
 */
using FENVALIX.ExhibitionHall;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class DWPointEditPage : BasePage
    {
        /// <summary>
        /// 页面名
        /// </summary>
        public static string PageName = "PathPoint/DWPointEditPage";

        #region 初始化机位状态

        public Button closeBtn;
        public Button addPointBtn;
        public Button deletePointBtn;
        public InputField heightInput;
        public Slider rotXSlider;
        public Slider rotYSlider;

        public RawImage previewImg;
        public Text rotX;
        public Text rotY;

        /// <summary>
        /// 机位点缩放比
        /// </summary>
        [HideInInspector]
        public readonly float pointScale = 0.05f;

        /// <summary>
        /// Together with topDownRotation (pitch 90, looking straight down) this is the pose Show
        /// sends the camera to; it is fetched from ExhibitionHallHelper on each Show.
        /// </summary>
        private Vector3 topDownPos;     //相机俯视对应机位点位置
        private Vector3 topDownRotation;  //相机俯视对应机位点角度
        /// <summary>
        /// Reused buffer for the rig position that Update builds on each scrolled frame.
        /// </summary>
        private Vector3 cameraRigPosTmp = Vector3.zero;
        private Vector3 roomSize;
        private Vector3 roomPos;
        /// <summary>
        /// Shared by both slider handlers; it holds the rotation last sent to the selected
        /// controller and to the preview camera.
        /// </summary>
        private Vector3 pointRotTmp;

        /// <summary>
        /// These start as fixed values and OnMouseScrollEnd recomputes them from the rig height, so
        /// zoom and pan steps grow as the camera rises.
        /// </summary>
        private float mouseScrollSpeed = 17f;
        private float tlSpeedX = 5f;
        private float tlSpeedY = 5f;
        /// <summary>
        /// Per-frame pan offsets that Update computes from mouse movement while the middle button
        /// is held; their starting values are overwritten before use.
        /// </summary>
        private float xPos;
        private float yPos = 1f;
        private float zPos = 1f;

        /// <summary>
        /// 当前相机高度
        /// </summary>
        [HideInInspector]
        public float curCameraPosY;
        /// <summary>
        /// 摄像机
        /// </summary>
        [HideInInspector]
        public Vector3 originPos;
        /// <summary>
        /// Set, like originPos, in the completion callback of Show's top-down camera move.
        /// </summary>
        [HideInInspector]
        public Vector3 originRot;

        /// <summary>
        /// Set while the wheel is moving, so Update can run OnMouseScrollEnd exactly once, on the
        /// first frame without wheel input.
        /// </summary>
        private bool isScroll;
        /// <summary>
        /// Created from the Resources prefab on the first Show and kept afterwards; later calls
        /// only switch it on and off.
        /// </summary>
        private PointPreviewCamera previewCam;

        /// <summary>
        /// Refetched from PointManager in Show, after an add and after a delete, so the deselect
        /// and rescale loops cover the current points; Hide clears it.
        /// </summary>
        [HideInInspector]
        public List<DWPointController> DWPointList = new List<DWPointController>();

        [HideInInspector]
        public DWPointController selectedPointCtrl;

        [HideInInspector]
        public DWPointModel selectedPointModel;

        /// <summary>
        /// Wires the buttons and the height field's end-edit, and limits the sliders to pitch
        /// -90..90 and yaw -180..180. The sliders are read through Drag triggers rather than
        /// onValueChanged, so values that OnPointSelected sets in code do not rotate the point.
        /// </summary>
        private void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            addPointBtn.onClick.AddListener(OnAddPointBtnClicked);
            deletePointBtn.onClick.AddListener(OnDeletePointBtnClicked);
            heightInput.onEndEdit.AddListener(OnHeightInput);

            rotXSlider.minValue = -90;
            rotXSlider.maxValue = 90;
            rotYSlider.minValue = -180;
            rotYSlider.maxValue = 180;

            EventTriggerHelper.AddTrigger(rotXSlider.gameObject, EventTriggerType.Drag, OnRotXInputDrag);
            EventTriggerHelper.AddTrigger(rotYSlider.gameObject, EventTriggerType.Drag, OnRotYInputDrag);
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        public void Register()
        {
            // Show calls this on every open and Hide calls UnRegister, so the two listeners are
            // attached only while the page is shown.
            NotificationCenter.Instance.AddListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.AddListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        void UnRegister()
        {
            NotificationCenter.Instance.RemoveListener(SelectAbility.POINTER_DOWN_EVENT, RecivePointClickEvent);
            NotificationCenter.Instance.RemoveListener(PointMoveAbility.POINT_MOVE_EVENT, RecivePointMoveEvent);
        }

        /// <summary>
        /// 机位点被点击
        /// </summary>
        /// <param name="obj"></param>
        void RecivePointClickEvent(object obj)
        {
            // Only clicks whose sender is a SelectPointAbility select a point; other
            // POINTER_DOWN_EVENT senders are ignored. Both the model and its controller are kept,
            // because the sliders read rotation from the model and write through the controller.
            PointerEvent pointer = obj as PointerEvent;
            if (pointer.sender is SelectPointAbility)
            {
                AudioManager.Instance.StopSound();
                foreach (var item in DWPointList)
                {
                    item.UnSelected();
                }
                selectedPointModel = (pointer.sender as SelectPointAbility).model as DWPointModel;
                selectedPointCtrl = selectedPointModel.controller as DWPointController;
                OnPointSelected();
            }
        }

        /// <summary>
        /// 收到机位点移动的消息
        /// </summary>
        /// <param name="obj"></param>
        void RecivePointMoveEvent(object obj)
        {
            if (obj is Transform)
            {
                // The preview camera follows the moved transform, so the preview stays at the
                // point while it is dragged.
                previewCam.UpdatePosition((obj as Transform).position);
            }
        }


        /// <summary>
        /// 点击机位点
        /// </summary>
        public void OnPointSelected()
        {
            // The caller must have set selectedPointCtrl and selectedPointModel before this runs.
            foreach (var item in DWPointList)
            {
                item.UnSelected();
            }
            selectedPointCtrl.Selected();

            deletePointBtn.interactable = true;
            previewCam.gameObject.SetActive(true);
            previewImg.gameObject.SetActive(true);
            ComponentActive(true);

            previewCam.UpdatePosRot(selectedPointModel.position, selectedPointModel.rotation);

            // The height field shows y times 1000, rounded up: y = 1.6 shows 1600. OnHeightInput
            // applies the inverse scale.
            heightInput.text = Math.Ceiling(selectedPointModel.position.y / 0.001f).ToString();
            // Angles go through Utils.CheckAngle before filling the sliders; the labels round them
            // up, so 12.3 shows as 13.
            rotXSlider.value = Utils.CheckAngle(selectedPointModel.rotation.x);
            rotX.text = Math.Ceiling(Utils.CheckAngle(selectedPointModel.rotation.x)).ToString();
            rotYSlider.value = Utils.CheckAngle(selectedPointModel.rotation.y);
            rotY.text = Math.Ceiling(Utils.CheckAngle(selectedPointModel.rotation.y)).ToString();
        }

        public override void Show(object args, Action<object> action)
        {
            base.gameObject.SetActive(true);
            // Object selection stays off while this page is open; Hide turns it back on.
            SelectObjectManager.Instance.SetActive(false);
            topDownPos = Singleton<ExhibitionHallHelper>.Instance.GetCurrentTopPos();
            topDownRotation = new Vector3(90, 0, 0);
            DWPointList = Singleton<PointManager>.Instance.GetPointControllers<DWPointController>();

            //生成俯视相机预览
            if (previewCam == null)
            {
                GameObject panel = Instantiate(Resources.Load<GameObject>(PointPreviewCamera.PrefabName));
                previewCam = panel.GetComponent<PointPreviewCamera>();
            }
            previewCam.gameObject.SetActive(false);
            previewImg.gameObject.SetActive(false);

            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false);
            // The camera state is stored here, before the top-down move, so it records the view
            // that was in use before this page opened.
            GameManager.Instance.SaveCameraTransInfo();
            GameManager.Instance.SwitchCameraStates(false);
            GameManager.Instance.SwitchJoyCameraState(false);
            //相机垂直俯视场景
            GameManager.Instance.ChangeCameraPosRot(topDownPos, topDownRotation, true, (pos) =>
            {
                // The rig pose is recorded when the move reports completion. OnMouseScrollEnd then
                // replaces curCameraPosY with the rig height and derives speeds and point scale
                // from it; at rig y = 20 that gives pan 1, scroll 6 and point scale 1.
                curCameraPosY = GameManager.Instance.cameraRig.camera.transform.position.y;
                originPos = GameManager.Instance.cameraRig.position;
                originRot = GameManager.Instance.cameraRig.rotation.eulerAngles;
                OnMouseScrollEnd();
            });


            // Every point starts visible and unselected, and the edit controls stay locked until a
            // point is chosen.
            foreach (var it in DWPointList)
            {
                it.SetDisplayView(true);
                it.UnSelected();
            }
            selectedPointCtrl = null;
            selectedPointModel = null;
            deletePointBtn.interactable = false;
            ComponentActive(false);
            Register();
        }

        /// <summary>
        /// 组件显示
        /// </summary>
        /// <param name="active"></param>
        private void ComponentActive(bool active)
        {
            heightInput.interactable = active;
            rotXSlider.interactable = active;
            rotYSlider.interactable = active;
        }

        public override void Hide()
        {
            // Undoes Show: hides the points and the preview, drops the point list, removes the
            // listeners and turns object selection back on. It expects Show to have run first,
            // because previewCam is created there.
            foreach (var it in DWPointList)
            {
                it.SetDisplayView(false);
            }
            DWPointList.Clear();
            previewCam.gameObject.SetActive(false);
            previewImg.gameObject.SetActive(false);
            gameObject.SetActive(false);
            UnRegister();
            SelectObjectManager.Instance.SetActive(true);
            AudioManager.Instance.StopSound();
        }

        /// <summary>
        /// 关闭按钮被点击
        /// </summary>
        void OnCloseBtnClicked()
        {
            // Resets the camera and turns back on the camera modes that Show switched off, then
            // loads the top bar and hides this page.
            GameManager.Instance.ResetCameraToOrigin(null);
            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.SwitchCameraStates(true);
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true);
            PageManager.Instance.LoadPage("TopBarPage", null, null);
            Hide();
        }

        /// <summary>
        /// 添加机位点
        /// </summary>
        void OnAddPointBtnClicked()
        {
            // The new point sits under the rig's x and z. The default route height, scaled by
            // 0.001, is used only to find which space holds the position. The final y is that
            // space's floor height at the same scale, or 0 when no space holds it: floorHeight
            // 3000 gives y = 3.
            Vector3 position = new Vector3(GameManager.Instance.cameraRig.position.x, ExhibitionHallConst.USER_DEFAULT_DATA.routeCameraHeight * 0.001f, GameManager.Instance.cameraRig.position.z);
            var ctrl = SpaceManager.Instance.GetSpaceInfoContainsPosition(position);
            var height = ctrl == null ? 0 : ctrl.GetModel<SpaceSlotModel>().floorHeight;
            position = position.SetY(height * 0.001f);
            // The sort number gives both the point's order and its name; 4 gives dw4.
            int sortNum = Singleton<PointManager>.Instance.GetNewSortNum<DWPointController>();
            DWPointModel model = new DWPointModel("dwPoint", "dw" + sortNum, sortNum, position, Vector3.zero);
            model.displayView = true;
            model.netId = ExhibitionHallTool.NewId();
            selectedPointCtrl = Singleton<PointManager>.Instance.CreatePoint(model, null) as DWPointController;
            selectedPointModel = model;
            // The list is refetched so later zoom rescaling includes the new point. The point is
            // scaled right away to match the current zoom, because UpdatePointScale runs only when
            // a zoom ends.
            DWPointList = Singleton<PointManager>.Instance.GetPointControllers<DWPointController>();
            (model.controller as DWPointController).SetScale(curCameraPosY * pointScale);
            OnPointSelected();
        }

        /// <summary>
        /// 删除机位点
        /// </summary>
        void OnDeletePointBtnClicked()
        {
            // With no selection there is nothing to delete. Deletion happens only when the popup
            // returns true; then the controls lock, the preview hides and the list is refetched so
            // loops skip the removed point.
            if (selectedPointCtrl == null)
                return;
            PageManager.Instance.LoadPage(PopWinPage.PageName, "您确定要删除相位点吗？", confirm =>
            {
                if ((bool)confirm)
                {
                    Singleton<PointManager>.Instance.DeletePoint(selectedPointModel.netId);
                    ComponentActive(false);
                    deletePointBtn.interactable = false;
                    previewCam.gameObject.SetActive(false);
                    previewImg.gameObject.SetActive(false);
                    DWPointList = Singleton<PointManager>.Instance.GetPointControllers<DWPointController>();
                    selectedPointCtrl = null;
                    selectedPointModel = null;
                }
            });
        }

        /// <summary>
        /// 输入栏点击Enter时调用
        /// </summary>
        /// <param name="value"></param>
        void OnHeightInput(string value)
        {
            float height = float.Parse(value);
            // Only the preview camera moves to the typed height; the model's position is not
            // changed here. Typing 1500 puts the preview at y = 1.5.
            Vector3 pos = selectedPointModel.position.SetY(int.Parse(heightInput.text) * 0.001f);
            previewCam.UpdatePosition(pos);
        }

        /// <summary>
        /// 水平角度滚动条被拖拽时调用
        /// </summary>
        /// <param name="data"></param>
        void OnRotXInputDrag(BaseEventData data)
        {
            if (selectedPointCtrl == null)
                return;
            // The new pitch is combined with the yaw and roll stored in the model, not with the
            // other slider's current value, and is then sent to the controller, the label and the
            // preview camera.
            float sliderValue = rotXSlider.value;
            pointRotTmp.Set(sliderValue, selectedPointModel.rotation.y, selectedPointModel.rotation.z);
            selectedPointCtrl.SetRotation(pointRotTmp);
            rotX.text = Math.Ceiling(sliderValue).ToString();
            previewCam.UpdateRotation(pointRotTmp);
        }

        /// <summary>
        /// 垂直角度滚动条被拖拽时调用
        /// </summary>
        /// <param name="data"></param>
        void OnRotYInputDrag(BaseEventData data)
        {
            if (selectedPointCtrl == null)
                return;
            // Mirrors the pitch handler for yaw: pitch and roll come from the model.
            float sliderValue = rotYSlider.value;
            pointRotTmp.Set(selectedPointModel.rotation.x, sliderValue, selectedPointModel.rotation.z);
            selectedPointCtrl.SetRotation(pointRotTmp);
            rotY.text = Math.Ceiling(sliderValue).ToString();
            previewCam.UpdateRotation(pointRotTmp);
        }

        private void Update()
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (scroll != 0)
            {
                // The rig moves up or down by scroll times mouseScrollSpeed; at rig height 20 the
                // speed is 6, so a wheel step of 0.1 moves it 0.6.
                cameraRigPosTmp.Set(GameManager.Instance.cameraRig.position.x, GameManager.Instance.cameraRig.position.y + scroll * mouseScrollSpeed, GameManager.Instance.cameraRig.position.z);
                GameManager.Instance.cameraCtrl.cameraRig.position = cameraRigPosTmp;
                isScroll = true;
            }
            else
            {
                // Speeds and point scale are recomputed once per zoom, on the first frame after
                // scrolling stops, rather than on every scrolled frame.
                if (isScroll)
                {
                    isScroll = false;
                    OnMouseScrollEnd();
                }
            }

            //空间移动
            if (Input.GetMouseButton(2))
            {
                // A middle-button drag pans the rig along this page's own right and forward axes,
                // against the mouse motion; the pan speed is 0.05 times the rig height.
                xPos = tlSpeedX * Input.GetAxis("Mouse X");
                yPos = tlSpeedY * Input.GetAxis("Mouse Y");

                GameManager.Instance.cameraCtrl.cameraRig.position -= this.transform.right * xPos + this.transform.forward * yPos;
            }
        }

        public void OnMouseScrollEnd()
        {
            // Reads the rig height and derives pan speed at 0.05 times it, scroll speed at 0.3
            // times it and point scale at pointScale times it. At height 10 that gives pan 0.5,
            // scroll 3 and scale 0.5.
            curCameraPosY = GameManager.Instance.cameraRig.position.y;
            tlSpeedX = curCameraPosY * 0.05f;
            tlSpeedY = curCameraPosY * 0.05f;

            mouseScrollSpeed = curCameraPosY * 0.3f;
            UpdatePointScale(curCameraPosY * pointScale);
        }
        /// <summary>
        /// 更新机位点缩放
        /// </summary>
        /// <param name="scale"></param>
        void UpdatePointScale(float scale)
        {
            foreach (var it in DWPointList)
            {
                it.SetScale(scale);
            }
        }

        #endregion
    }
}
