/*
 * Builds the right-click context menu for editing an exhibition hall. Show casts a ray from the
 * mouse, stores the hit and the selected SubPartView in fields, and turns each button on or off
 * from the hit collider's name. Each button handler later reads those two fields to build a slot,
 * text, video, trigger or wall-board model in the selected object's local space, or to edit an
 * existing panel, camera start angle or panorama anchors. Most handlers hand the model to
 * SlotManager or a NetApi factory and then call Hide. Show must run before any handler, because
 * the handlers use the stored ray hit rather than the current cursor.
 */
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Context menu page opened on a selected mesh; its buttons act on the object and surface point
    /// captured when the menu was shown.
    /// </summary>
    public class RightEditMeshPage : BasePage
    {
        /// <summary>
        /// Key passed to PageManager.LoadPage to open this page.
        /// </summary>
        public static string PageName = nameof(RightEditMeshPage);

        public Button AddVerticalSlotBtn;
        public Button AddHorizontalSlotBtn;
        public Button PasteSlotBtn;
        public Button DeleteSlotBtn;
        public Button EditMPanelColorBtn;
        public Button SetMPanelSortIdBtn;
        public Button AddTextBtn;
        public Button AddVideoBtn;
        public Button connectElBtn;
        public Button addVerticalTriggerBtn;
        public Button addHorizontalTriggerBtn;

        public Button addWallBoardBtn;

        public Button setVRCameraAwakePos;
        public Button setAnchorBtn;

        /// <summary>
        /// 展厅碰撞
        /// </summary>
        private RaycastHit hit;
        /// <summary>
        /// 激活编辑的manager
        /// </summary>
        private SubPartView subPartView;


        /// <summary>
        /// Wires every button once; button visibility is decided per opening in Show.
        /// </summary>
        private void Start()
        {
            AddVerticalSlotBtn.onClick.AddListener(OnAddVerticalSlot);
            AddHorizontalSlotBtn.onClick.AddListener(OnAddHorizontalSlot);
            DeleteSlotBtn.onClick.AddListener(OnDeleteSlot);
            PasteSlotBtn.onClick.AddListener(OnPasteSlotBtnClicked);
            EditMPanelColorBtn.onClick.AddListener(OnEditMPanelColorBtnClicked);
            SetMPanelSortIdBtn.onClick.AddListener(OnSetMPanelSortIdClicked);
            AddTextBtn.onClick.AddListener(OnAddTextClicked);
            AddVideoBtn.onClick.AddListener(OnAddVideoBtn);
            connectElBtn.onClick.AddListener(OnConnectEl);
            addHorizontalTriggerBtn.onClick.AddListener(OnAddHorizontalTrigger);
            addVerticalTriggerBtn.onClick.AddListener(OnAddVerticalTrigger);
            addWallBoardBtn.onClick.AddListener(OnAddWallBoard);
            // Paste starts hidden, and Show later switches it on or off by CanSlotOption.
            PasteSlotBtn.gameObject.SetActive(false);
            setVRCameraAwakePos.onClick.AddListener(OnSetVRCameraAwakePos);
            setAnchorBtn.onClick.AddListener(OnSetAnchorBtn);

        }
        #region 添加槽位
        private void OnAddVerticalSlot()
        {
            OnAddSlot(SlotDirection.Vertical);
        }

        private void OnAddHorizontalSlot()
        {
            OnAddSlot(SlotDirection.Horizontal);
        }

        /// <summary>
        /// Picks the placement from the selected object's name prefix (M_ panel, W_ wall, FL_
        /// floor). If no prefix matches, model stays null and nothing is created, but the menu
        /// still hides.
        /// </summary>
        private void OnAddSlot(SlotDirection dir)
        {
            if (subPartView != null)
            {
                Debug.Log(subPartView.name);

                long spaceId = subPartView.model.spaceId;
                long imgSlotId = ExhibitionHallTool.NewId();
                ImageSlotModel model = null;

                // Panel case: the slot is centred on the panel and sized from its collider, so the
                // hit point is not used.
                if (subPartView.name.StartsWith(ExhibitionHallConst.M_))
                {
                    BoxCollider boxCollider = subPartView.GetComponent<BoxCollider>();
                    if (boxCollider == null)
                    {
                        return;
                    }

                    Vector3 localPos = new Vector3(0, 0, 0.01f);
                    Quaternion localRot = Quaternion.identity;

                    // Collider size is scaled by 1000 and depth is forced to 1000; a collider of
                    // (2, 1.5, 0.1) gives (2000, 1500, 1000).
                    Vector3 size = boxCollider.size * 1000;
                    size = size.SetZ(1000);

                    // A vertical slot is turned 90° about Y and pushed out to half the collider
                    // width along local Z, so a 2-wide panel puts it at z = 1.
                    if (dir == SlotDirection.Vertical)
                    {
                        localRot.eulerAngles = localRot.eulerAngles + new Vector3(0, 90, 0);
                        localPos = localPos.SetZ(boxCollider.size.x * 0.5f);
                    }

                    MPanelView panelView = subPartView.GetComponent<MPanelView>();
                    model = new ImageSlotModel(imgSlotId, spaceId, localPos, size, localRot, AttachType.mpanel, panelView.controller.id);
                    model.direction = dir;
                }
                else if (subPartView.name.StartsWith(ExhibitionHallConst.W_))
                {
                    // The wall point is moved 0.01 along the surface normal before it is converted
                    // to wall-local space, which keeps the slot just in front of the surface.
                    Vector3 localPos = subPartView.transform.InverseTransformPoint(hit.point + hit.normal * 0.01f);
                    Vector3 size = Vector3.one * 1000;
                    Quaternion localRot = Quaternion.LookRotation(hit.normal, Vector3.up);
                    // LookRotation gives a world rotation facing along the normal; multiplying by
                    // the inverse of the hit transform's rotation turns it into a rotation
                    // relative to that transform.
                    localRot = Quaternion.Inverse(hit.transform.rotation) * localRot;

                    if (dir == SlotDirection.Vertical)
                    {
                        localRot.eulerAngles = localRot.eulerAngles + new Vector3(0, 90, 0);
                        // Vector3.one.x * 0.5 is always 0.5, so a vertical wall slot is placed at
                        // local z = 0.5 whatever the wall size.
                        localPos = localPos.SetZ(Vector3.one.x * 0.5f);
                    }

                    model = new ImageSlotModel(imgSlotId, spaceId, localPos, size, localRot, AttachType.wall, subPartView.controller.id);
                    model.direction = dir;
                }
                else if (subPartView.name.StartsWith(ExhibitionHallConst.FL_))
                {
                    // Floor slots have a fixed size of (1000, 1700, 1000).
                    Vector3 imgSlotSize = Vector3.one.SetY(1.7f) * 1000;
                    // 1700 * 0.0005 = 0.85, which is half the height divided by 1000, so the slot
                    // is lifted by half its own height along the normal.
                    Vector3 localPos = subPartView.transform.InverseTransformPoint(hit.point + hit.normal * imgSlotSize.y * 0.0005f);
                    // Default facing: toward the camera rig, flattened to the horizontal plane so
                    // the slot stands upright.
                    Quaternion localRot = Quaternion.LookRotation((GameManager.Instance.cameraRig.position - hit.point).SetY(0).normalized, Vector3.up);

                    if (dir == SlotDirection.Horizontal)
                    {
                        // A horizontal slot faces along the floor normal, and its up vector points
                        // away from the camera rig, so it lies flat and reads from the viewer's
                        // side; it is raised 0.15 in local Y instead of by half its height.
                        localRot = Quaternion.LookRotation(hit.normal, hit.point - GameManager.Instance.cameraRig.position);
                        localPos = subPartView.transform.InverseTransformPoint(hit.point);
                        localPos += new Vector3(0, 0.15f, 0);
                    }
                    else if (dir == SlotDirection.Vertical)
                    {
                        localRot = Quaternion.LookRotation((GameManager.Instance.cameraRig.position - hit.point).SetY(0).normalized, Vector3.up);

                        localPos = subPartView.transform.InverseTransformPoint(hit.point + hit.normal * imgSlotSize.y * 0.0005f);
                    }
                    model = new ImageSlotModel(imgSlotId, spaceId, localPos, imgSlotSize, localRot, AttachType.floor, subPartView.controller.id);
                }

                if (model != null)
                {
                    // Direction is set here for all three cases, which also covers the floor
                    // branch that did not set it.
                    model.direction = dir;
                    SlotManager.Instance.CreateSlotByModel(model);
                }
            }
            Hide();
        }
        #endregion

        /// <summary>
        /// Removes every ImageSlotController whose parent id is the selected model's id; other slot
        /// types under the same parent stay.
        /// </summary>
        private void OnDeleteSlot()
        {
            if (subPartView != null)
            {
                IEnumerable<ImageSlotController> childs = SlotManager.Instance.GetSlotControllersByParentId<ImageSlotController>(subPartView.model.id);

                foreach (ImageSlotController child in childs)
                {
                    SlotManager.Instance.DeleteSlot(child.id);
                }
            }

            Hide();
        }

        private void OnPasteSlotBtnClicked()
        {
            if (subPartView != null)
            {
                // The copy manager decides what is pasted; this only supplies the target model as
                // the paste parent.
                ExhibitionHallHelper.Instance.copyMgr.PasteImageSlot(subPartView.model);
            }
            Hide();
        }

        /// <summary>
        /// Opens the colour picker with white as the start colour; the callback does the work once
        /// a colour is chosen.
        /// </summary>
        private void OnEditMPanelColorBtnClicked()
        {
            if (subPartView != null && subPartView.name.StartsWith("M_"))
            {
                //打开调色板
                PageManager.Instance.LoadPage(ColorSelectPage.PageName, Color.white, (object color) =>
                {
                    MPanelView mpanelView = subPartView.GetComponent<MPanelView>();
                    // ColorUtility gives RRGGBBAA hex, so opaque red becomes "#FF0000FF".
                    string html = "#" + ColorUtility.ToHtmlStringRGBA((Color)color);
                    (mpanelView.controller as MPanelSlotController).SetPanelHtmlColor(html);
                    // After the controller applies the colour, the panel model is sent to the
                    // server so the change is saved.
                    NetApiFactory.GetFactor<MPanelNetApi>().Update(mpanelView.model);
                });
            }
            Hide();
        }

        /// <summary>
        /// Gives the sort picker the panel's current sort value, the sort ids already used in its
        /// space, and a clear action, then writes the chosen id back through MPanelManager.
        /// </summary>
        public void OnSetMPanelSortIdClicked()
        {
            if (subPartView != null)
            {
                if (subPartView.name.StartsWith("M_"))
                {
                    MPanelView mpanelView = subPartView.GetComponent<MPanelView>();
                    SetSortPage.SetSortArg arg = new SetSortPage.SetSortArg();
                    // Sort value handed to the picker as the disabled entry.
                    arg.disableSort = 0;
                    arg.selectedObjSort = mpanelView.model.sort;
                    arg.spaceId = mpanelView.model.spaceId;
                    arg.clearSortIdAction = MPanelManager.Instance.ClearSortId;
                    arg.curSortList = MPanelManager.Instance.GetAllPanelSortIdInSpace(mpanelView.model.spaceId);
                    //打开设置页面
                    PageManager.Instance.LoadPage(SetSortPage.PageName, arg, (object selectedId) =>
                    {
                        // The callback payload is unboxed as int, so the sort page must return an
                        // int.
                        MPanelManager.Instance.SetMPanelSortId(mpanelView.model.id, (int)selectedId);
                    });
                }
                Hide();
            }
        }


        /// <summary>
        /// Clicking anywhere while the EventSystem has nothing selected closes the menu;
        /// GetMouseButton is true on every frame the button is held.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButton(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Does not create the text itself; it fills a TextEditPageArg and opens the text editor
        /// page in create mode with a position, rotation and size local to the parent.
        /// </summary>
        private void OnAddTextClicked()
        {
            if (subPartView == null)
            {
                Hide();
                return;
            }

            if (subPartView.name.StartsWith(ExhibitionHallConst.M_))
            {
                BoxCollider boxCollider = subPartView.GetComponent<BoxCollider>();
                if (boxCollider == null)
                {
                    // Returns without hiding, so the menu stays open when the panel has no
                    // BoxCollider.
                    return;
                }

                MPanelModel mpanelModel = subPartView.GetComponent<MPanelView>().model;

                TextEditPageArg arg = new TextEditPageArg();
                arg.isCreateNew = true;
                arg.parentType = AttachType.mpanel;
                arg.operateTarget = subPartView.gameObject;
                arg.parentNetId = mpanelModel.id;
                arg.spaceId = mpanelModel.spaceId;
                Vector3 localPos = new Vector3(0, 0, 0.01f);


                arg.pos = localPos;
                arg.rot = Quaternion.identity;

                // Width is capped at 2 and height at half the collider height, capped at 2, then
                // scaled by 1000; a collider of (3, 1.2, 0.05) gives (2000, 600, 1000).
                arg.size = new Vector3(Math.Min(boxCollider.size.x, 2), Math.Min(boxCollider.size.y * 0.5f, 2), 1) * 1000;

                PageManager.Instance.LoadPage("EditTextPage", arg);
            }
            else if (subPartView.name.StartsWith(ExhibitionHallConst.W_))
            {
                {
                    Vector3 localPos = subPartView.transform.InverseTransformPoint(hit.point + hit.normal * 0.01f);
                    Vector3 size = Vector3.one * 1000;
                    Quaternion localRot = Quaternion.LookRotation(hit.normal, Vector3.up);
                    localRot = Quaternion.Inverse(hit.transform.rotation) * localRot;

                    TextEditPageArg arg = new TextEditPageArg();
                    arg.isCreateNew = true;
                    arg.parentType = AttachType.wall;
                    arg.operateTarget = subPartView.gameObject;
                    arg.parentNetId = subPartView.controller.id;
                    arg.spaceId = subPartView.model.spaceId;

                    arg.pos = localPos;
                    // Wall text faces against the hit normal, not along it as image slots do, and
                    // is then made relative to the hit transform's rotation.
                    arg.rot = Quaternion.LookRotation(-hit.normal, Vector3.up);
                    arg.rot = Quaternion.Inverse(hit.transform.rotation) * arg.rot;
                    arg.size = Vector3.one * 1000;

                    PageManager.Instance.LoadPage("EditTextPage", arg);
                }
            }
            Hide();
        }

        /// <summary>
        /// Creates a video slot straight away with an empty string in the model's fourth argument;
        /// on a wall it sits at the hit point, and on a panel it is centred with text-style sizing.
        /// </summary>
        private void OnAddVideoBtn()
        {
            if (subPartView == null)
            {
                return;
            }
            if (subPartView.name.StartsWith(ExhibitionHallConst.W_))
            {
                {
                    long id = ExhibitionHallTool.NewId();
                    Vector3 localPos = subPartView.transform.InverseTransformPoint(hit.point + hit.normal * 0.01f);
                    VideoSlotModel model = new VideoSlotModel(
                        id,
                        subPartView.model.id,
                        subPartView.model.spaceId,
                        string.Empty,
                        localPos,
                        Quaternion.identity,
                        Vector3.one * 1000);
                    SlotManager.Instance.CreateSlotByModel(model);
                }
            }
            else if (subPartView.name.StartsWith(ExhibitionHallConst.M_))
            {
                BoxCollider boxCollider = subPartView.GetComponent<BoxCollider>();
                if (boxCollider == null)
                {
                    return;
                }
                // Same capped sizing as panel text: at most 2000 wide and 2000 high.
                Vector3 imgSize = new Vector3(Math.Min(boxCollider.size.x, 2), Math.Min(boxCollider.size.y * 0.5f, 2), 1) * 1000;

                {
                    long id = ExhibitionHallTool.NewId();
                    VideoSlotModel model = new VideoSlotModel(
                            id,
                            subPartView.model.id,
                            subPartView.model.spaceId,
                            string.Empty,
                            new Vector3(0, 0, 0.01f),
                            Quaternion.identity,
                            imgSize);
                    SlotManager.Instance.CreateSlotByModel(model);
                }
            }
            Hide();
        }

        /// <summary>
        /// Opens the element picker with the panel's current element id in the list. Only the first
        /// returned element is used: its id and code are set on the panel, the panel is saved, and
        /// once the save finishes the element's object is generated under the selected view.
        /// </summary>
        private void OnConnectEl()
        {
            if (subPartView == null)
            {
                return;
            }          
            // Assumes the selected object carries an MPanelView.
            MPanelModel mpanelModel = subPartView.GetComponent<MPanelView>().model;
            PageManager.Instance.LoadPage(ConnectElementPage.PageName, new ConnectElementPage.PageArgs(true,new List<long> { mpanelModel.elementId }), (object list) =>
            {
                List<ElementBackVO> result = list as List<ElementBackVO>;
                if (result.Count>0)
                {
                    ElementBackVO backVo = result[0];
                    mpanelModel.SetElementId(backVo.id);
                    (mpanelModel.controller as MPanelSlotController).SetName(backVo.code);
                    NetApiFactory.GetFactor<MPanelNetApi>().Update(mpanelModel, () =>
                    {
                        ElementMeditor.GenerateObjeByElement(backVo, subPartView, AttachType.none);
                    });                    
                }
            });
            Hide();
        }

        private void OnAddHorizontalTrigger()
        {
            OnAddTrigger(SlotDirection.Horizontal);
        }

        private void OnAddVerticalTrigger()
        {
            OnAddTrigger(SlotDirection.Vertical);
        }


        /// <summary>
        /// The attach type comes from the hit collider's name and decides the final rotation. The
        /// trigger is saved on the server first, and the local slot is only created, then refreshed
        /// with the returned data, inside the Add callback.
        /// </summary>
        private void OnAddTrigger(SlotDirection direction)
        {
            if (subPartView == null)
            {
                Debug.Log("CurrentSelected is null");
                return;
            }

            long spaceId = subPartView.model.spaceId;

            Quaternion localRot = Quaternion.LookRotation(hit.normal, Vector3.up);
            Vector3 size = Vector3.one * 1000;
            Vector3 localPos = subPartView.transform.InverseTransformPoint(hit.point);

            AttachType attachType = RightEditPageMeditor.GetSelectAttachType(hit.collider.name);

            // Horizontal: starts lying along the surface, with its up vector away from the camera
            // rig and raised 0.15; walls and panels then lie flat against the surface at z =
            // 0.001, ceilings are turned 90° about X, and other types keep the rig-based rotation.
            if (direction == SlotDirection.Horizontal)
            {
                localRot = Quaternion.LookRotation(hit.normal, hit.point - GameManager.Instance.cameraRig.position);
                localPos += new Vector3(0, 0.15f, 0);
                switch (attachType)
                {
                    case AttachType.wall:
                        localRot = Quaternion.identity;

                        localPos = localPos.SetZ(0.001f);
                        break;

                    case AttachType.ceiling:
                        localRot = Quaternion.Euler(new Vector3(90, 0, 0));
                        break;

                    case AttachType.mpanel:
                        localRot = Quaternion.identity;

                        localPos = localPos.SetZ(0.001f);
                        break;
                }

            }
            else if (direction == SlotDirection.Vertical)
            {
                localRot = Quaternion.LookRotation((GameManager.Instance.cameraRig.position - hit.point).SetY(0).normalized, Vector3.up);
                // 1000 * 0.5 * 0.001 = 0.5, so a vertical trigger is raised by half its own height
                // in the parent's local space.
                localPos += new Vector3(0, size.y * 0.5f * 0.001f, 0);
                switch (attachType)
                {
                    case AttachType.wall:
                    case AttachType.ceiling:
                    case AttachType.mpanel:
                        // Wall, ceiling and panel vertical triggers all use the same fixed
                        // Euler(0, 90, 0) local rotation; other types keep the facing toward the
                        // rig.
                        localRot = Quaternion.Euler(0, 90, 0);
                        break;
                }
            }

            // The new trigger's sort number comes from SlotManager's next free number among
            // trigger slots.
            TriggerModel model = new TriggerModel(spaceId, attachType, subPartView.model.id, localPos, localRot, size, 0, direction, SlotManager.Instance.GetNewSortNum<TriggerSlotController>());
            NetApiFactory.GetFactor<TriggerNetApi>().Add(model, (CommodityBackVO backVo) =>
           {
               SlotManager.Instance.CreateSlotByModel(model);
               SlotManager.Instance.UpdateData(backVo);
           });
            Hide();
        }

        /// <summary>
        /// Unlike the other handlers, this passes the world hit point, the world normal and the hit
        /// transform to WallBoardModel rather than local values.
        /// </summary>
        private void OnAddWallBoard()
        {
            if (subPartView != null)
            {
                Quaternion localRot = Quaternion.LookRotation(hit.normal, Vector3.up);
                Vector3 size = Vector3.one * 1000;
                Vector3 position = hit.point;
                WallBoardModel wallBoardModel = new WallBoardModel(ExhibitionHallTool.NewId(), subPartView.model.spaceId, position,hit.normal, hit.transform);
                SlotManager.Instance.CreateSlotByModel(wallBoardModel);
            }
            Hide();
        }

        /// <summary>
        /// Saves the camera rig's current pitch and yaw, in radians, as the panorama's start view
        /// for the space that contains the selected object. It only works in a space whose type
        /// name is "360" and that has panorama data.
        /// </summary>
        private void OnSetVRCameraAwakePos()
        {
            //获取当前点击的展厅所在位置的空间的全景图 
            SpaceSlotController space = SpaceManager.Instance.GetSpaceInfoContainsPosition(subPartView.transform.position);
            SpaceSlotModel spaceM = space.model as SpaceSlotModel;
            string spaceTypeName = ExhibitionHallTool.GetSpaceTypeNameById(spaceM.spaceType);
            Debug.Log(spaceTypeName);
            //如果是360单点空间或360 静态图
            if (spaceTypeName != "360")
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前不是360空间");
                return;
            }
            PanoramaBackVO info = spaceM.panoBackVO;
            if (info == null)
                return;
            //获取当前的摄像机位置
            float currentRotX = GameManager.Instance.cameraRig.transform.eulerAngles.x;
            float currentRotY = GameManager.Instance.cameraRig.transform.eulerAngles.y;
            // Unity reports pitch in 0–360, so above 90 it is shifted to negative; looking up 10°
            // reads as 350 and becomes -10.
            if (currentRotX > 90)
            {
                currentRotX = currentRotX - 360;
            }
            if (currentRotY < 0)
            {
                currentRotY = currentRotY + 360;
            }
            // Pitch is negated, so the example's -10 becomes 10° and, after conversion, about
            // 0.1745 rad.
            currentRotX = currentRotX * -1;

            //最后赋值
            {
                currentRotX *= Mathf.Deg2Rad;
                currentRotY *= Mathf.Deg2Rad;
                Debug.Log(string.Format("rotX:{0}", currentRotX));
                Debug.Log(string.Format("rotY:{0}", currentRotY));
            }

            // Saved as "pitch;yaw" in radians; with yaw 45° the value is about "0.1745;0.7854"
            // (float formatting follows the current culture).
            string rotatepos = (currentRotX) + ";" + (currentRotY);
            NetApiFactory.GetFactor<PanoramaNetApi>().UpdateItem(info.id, rotatepos, 0, () =>
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置摄像机位置成功 ");
            });
            Hide();
        }

        /// <summary>
        /// Projects every trigger in the space onto the space's VR_360 panorama object and uploads
        /// each UV as an anchor location. Triggers without an anchor get a new one, and existing
        /// anchors are updated.
        /// </summary>
        private void OnSetAnchorBtn()
        {
            Hide();
            //获取当前点击的展厅所在位置的空间的全景图 
            SpaceSlotController space = SpaceManager.Instance.GetSpaceInfoContainsPosition(subPartView.transform.position);
            SpaceSlotModel spaceM = space.model as SpaceSlotModel;

            string spaceTypeName = ExhibitionHallTool.GetSpaceTypeNameById(spaceM.spaceType);
            // Checks here run panorama first and space type second, the reverse of the
            // camera-position handler, so the tip shown can differ for the same space.
            if (spaceM.panoBackVO==null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先添加全景图!");
                return;
            }
            if (spaceTypeName != "360")
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前不是360空间");
                return;
            }

            //获取空间下的360组件
            Transform vr360Comp = null;
            // GetComponentsInChildren includes the space view itself and inactive-excluded
            // children in depth-first order, so the first transform named "VR_360" is used.
            foreach(var item in space.view.transform.GetComponentsInChildren<Transform>())
            {
                if(item.name == "VR_360")
                {
                    vr360Comp = item;
                    break;
                }
            }
            if (vr360Comp == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, $"空间不包含全景物体");
                return;
            }

            //遍历空间下所有触发器类型的mpanel
            List<ASlotControllerBase> triggerSlots = SlotManager.Instance.GetAllSlotBySpaceId(spaceM.id).FindAll(slot =>
            {
                if (slot is TriggerSlotController)
                {
                    return true;
                }
                return false;
            });
            //空的情况
            if (triggerSlots.Count == 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "此空间没有触发器");
            }

            // These counters are captured by the network callbacks, so each completion checks the
            // counts queued so far before showing a success tip.
            int needAddCount = 0;
            int needUpdateCount = 0;
            int addedCount = 0;
            int updatedCount = 0;

            foreach (ASlotControllerBase slot in triggerSlots)
            {
                TriggerModel tmodel = slot.model as TriggerModel;
                Vector3 pos = slot.view.transform.TransformPoint(Vector3.zero);

                // The ray starts at the centre of the space's bounds and passes through the
                // trigger's world position, matching how a viewer at the centre would see it on
                // the panorama.
                Ray ray = new Ray(spaceM.bounds.center, pos - spaceM.bounds.center);

                // Triggers whose ray does not hit the panorama object are skipped and are not
                // counted.
                if (ExhibitionHallTool.GetVR360MouseClickUVWithRay(vr360Comp.gameObject, ray, out Vector2 uv))
                {
                    if (tmodel.anchorBackVO == null)
                    {
                        needAddCount++;
                        NetApiFactory.GetFactor<PanoramaNetApi>().AnchorAdd(spaceM.panoBackVO.id,tmodel.name, $"x:{uv.x},y:{uv.y}", tmodel.info, 1, spaceM.panoBackVO.id.ToString(),tmodel, () =>
                        {
                            addedCount += 1;
                            if (addedCount>=needAddCount)
                            {
                                PageManager.Instance.LoadPage(TipPage.PageName, $"成功上传了{addedCount}个锚点数据");
                            }
                        });                       
                    }
                    else
                    {
                        needUpdateCount++;
                        // The location is written into the existing anchor object before the
                        // update call, using the same "x:u,y:v" format as new anchors.
                        tmodel.anchorBackVO.location = $"x:{uv.x},y:{uv.y}";
                        NetApiFactory.GetFactor<PanoramaNetApi>().AnchorUpdate(tmodel.anchorBackVO, () =>
                        {
                            updatedCount += 1;
                            if (updatedCount >= needUpdateCount)
                            {
                                PageManager.Instance.LoadPage(TipPage.PageName, $"成功更新了{updatedCount}个锚点数据");
                            }

                        });
                    }
                }
            }

        }
        #region BasePage生命周期

        /// <summary>
        /// Positions the menu at the mouse and raycasts from the main camera to capture hit; the
        /// rest of the menu's state is then derived from the name of the collider that was hit.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            // The argument must be a SelectAbility on an object that also has a SubPartView;
            // otherwise subPartView is null and most handlers do nothing.
            subPartView = (args as SelectAbility).GetComponent<SubPartView>();

            // Screen-space mouse coordinates are assigned directly to the transform, so the menu
            // appears at the cursor.
            transform.position = Input.mousePosition;

            // Activated before the raycast, so a miss briefly shows and then hides the menu.
            gameObject.SetActive(true);

            // When the ray hits nothing, hit keeps its default value with a null collider, so the
            // menu is hidden instead of filled in. The menu only opens when the cursor is over a
            // collider.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Debug.Log("RightEditMeshPage");
            }
            else
            {
                Hide();
                return;
            }
          
            //是否可以添加trigger
            bool canAddTrigger = RightEditPageMeditor.CanAddTrigger(hit.collider.name);
            // Each button group below is shown or hidden on every opening, so settings from an
            // earlier opening do not carry over.
            addVerticalTriggerBtn.gameObject.SetActive(canAddTrigger);
            addHorizontalTriggerBtn.gameObject.SetActive(canAddTrigger);

            //图片和trigger的删除和复制操作
            bool canSlotOption = RightEditPageMeditor.CanSlotOption(hit.collider.name);
            DeleteSlotBtn.gameObject.SetActive(canSlotOption);
            PasteSlotBtn.gameObject.SetActive(canSlotOption);

            //增加文本选项
            bool canTextSlotOption= RightEditPageMeditor.CanTextSlotOption(hit.collider.name);
            AddTextBtn.gameObject.SetActive(canTextSlotOption);

            //挂接元宇宙
            bool canConnectElem = RightEditPageMeditor.CanConnectElementOption(hit.collider.name);
            connectElBtn.gameObject.SetActive(canConnectElem);

            //增加视频选项
            bool canAddVideo = RightEditPageMeditor.CanVideoOption(hit.collider.name);
            AddVideoBtn.gameObject.SetActive(canAddVideo);

            bool mpanelOption = RightEditPageMeditor.CanMPanelOption(hit.collider.name);
            EditMPanelColorBtn.gameObject.SetActive(mpanelOption);
            SetMPanelSortIdBtn.gameObject.SetActive(mpanelOption);

            //添加图片
            bool addImgSlot = RightEditPageMeditor.CanAddImgSlot(hit.collider.name);
            AddHorizontalSlotBtn.gameObject.SetActive(addImgSlot);
            AddVerticalSlotBtn.gameObject.SetActive(addImgSlot);

            //增加展板
            bool addWallBoradOption = RightEditPageMeditor.CanAddWallBoard(hit.collider.name);
            addWallBoardBtn.gameObject.SetActive(addWallBoradOption);


        }

        /// <summary>
        /// Only deactivates the page; subPartView and hit stay set until the next Show.
        /// </summary>
        public override void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion

    }
}
