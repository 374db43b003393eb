/*
 * A right-click context menu for a selected picture slot in the exhibition-hall editor. Show
 * places the panel at the mouse and Init hides or shows buttons depending on whether the picture's
 * parent image is tied to an element. Each button handler reads the current selection from
 * SlotManager, opens another page or calls a network API, and then hides the menu. Several
 * handlers act on only the first selected picture. Server results are applied in callbacks, so
 * local slots change only after the request answers. LateUpdate closes the menu when the user
 * clicks somewhere that leaves no UI object selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class RightEditImgPage : BasePage
    {
        /// <summary>
        /// Key under which PageManager loads this page; other code opens the menu by this name.
        /// </summary>
        public static string PageName = "RightEditImgPage";
        
        public Button EditImgBtn;
        public Button CopyImgBtn;
        public Button SelectSlotBtn;
        public Button DeleteImgBtn;
        public Button SetSortIdBtn;
        public Button addTextSlotBtn;
        public Button SetMpanelSortBtn;
        public Button addHortionalTriggerBtn;

        public Button delElementBtn;
        public Button reconnectElementBtn;
        /// <summary>
        /// Wires every button to its handler once, so each click runs one handler. The copy button
        /// starts hidden and nothing in this class shows it again.
        /// </summary>
        void Start()
        {
            EditImgBtn.onClick.AddListener(OnEditImg);
            CopyImgBtn.onClick.AddListener(OnCopyImgBtnClicked);
            SelectSlotBtn.onClick.AddListener(OnSelectSlot);
            DeleteImgBtn.onClick.AddListener(OnDelete);
            SetSortIdBtn.onClick.AddListener(OnSetSortId);
            delElementBtn.onClick.AddListener(OnDelElement);
            reconnectElementBtn.onClick.AddListener(OnReconnectElement);
            addTextSlotBtn.onClick.AddListener(OnAddTextSlot);
            SetMpanelSortBtn.onClick.AddListener(OnSetMPanelSortIdClicked);
            addHortionalTriggerBtn.onClick.AddListener(OnAddHorizontalTriggerBtn);
            
            CopyImgBtn.gameObject.SetActive(false);
        }

        
        private void OnAddHorizontalTriggerBtn()
        {
            OnAddTrigger(SlotDirection.Horizontal);
        }
        /// <summary>
        /// Creates a trigger slot attached to the first selected picture. The new layer sits above
        /// the picture and above every trigger it already has. For example, a picture on layer 3
        /// with two child triggers gives layer 3 + 1 + 2 = 6. The trigger takes the picture's size,
        /// and its sort number comes from SlotManager.
        /// </summary>
        private void OnAddTrigger(SlotDirection direction)
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {
                QJImageSlotController currentImageController = qjSelectedSlots[0];

                var childTriggers = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(currentImageController.id);
                int triggerLayer = currentImageController.model.layer + 1 + childTriggers.Count;
                Vector3 triggerSize = currentImageController.GetModel<QJImageModel>().size;
                var model = new TriggerModel(currentImageController.model.spaceId,
                    AttachType.qjImg,
                    currentImageController.id,
                    triggerSize,
                    triggerLayer,
                    SlotDirection.Horizontal,
                    SlotManager.Instance.GetNewSortNum<TriggerSlotController>());
                
                Vector3 posOffset = Vector3.zero;
                var rotOffset = Quaternion.identity;

                // Horizontal keeps the zero offset and identity rotation. Vertical shifts forward
                // along z by half the width scaled by 0.001 and turns 90 degrees about y. For
                // example, a width of 1000 gives a z offset of 0.5.
                if (direction == SlotDirection.Horizontal)
                {
                }
                else if (direction == SlotDirection.Vertical)
                {
                    posOffset += new Vector3(0, 0, triggerSize.x * 0.5f * 0.001f);
                    rotOffset.eulerAngles += new Vector3(0, 90f, 0);
                }
                model.position = posOffset;
                model.rotation = rotOffset;

                // A mask page blocks input while the add request runs. The success callback
                // removes it, builds the local slot from the model and merges the returned data.
                PageManager.Instance.LoadPage(UIMaskPage.PageName, null);
                NetApiFactory.GetFactor<TriggerNetApi>().Add(model, (backVo) =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    SlotManager.Instance.CreateSlotByModel(model, null, null);

                    SlotManager.Instance.UpdateData(backVo);
                    
                    
                    //检查父节点的elementID , 对其进行修改
                    var parentImgModel = currentImageController.GetModel<QJImageModel>();
                    // If the parent picture is linked to an element, its create type is switched
                    // before the parent is saved. The parent model is sent to the server in every
                    // case.
                    if (parentImgModel.elementId != 0)
                    {
                        parentImgModel.SetCreateType(QJIMageCreateType.ByTriggerConnectMoreElement);
                    }
                    NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id, parentImgModel);
                });
            }

            Hide();
        }
        

        /// <summary>
        /// Changes the sort id of the board that holds the picture. It goes from picture to parent
        /// image to board by parent ids. If no board controller is found, it returns before hiding
        /// the menu.
        /// </summary>
        private void OnSetMPanelSortIdClicked()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {

                ImageSlotController imgController = SlotManager.Instance.GetSlotController<ImageSlotController>(qjSelectedSlots[0].model.parentId);
                long spaceId = imgController.GetModel<ImageSlotModel>().spaceId;
                MPanelSlotController mpanle = MPanelManager.Instance.GetMPanelController(imgController.GetModel<ImageSlotModel>().parentId);
                if (mpanle == null)
                {
                    return;
                }
                int sort = mpanle.GetModel().sort;
                // A sort of 0 marks an object that cannot be sorted as a board, so a tip page is
                // shown instead of the picker.
                if (sort==0)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "当前选择对象不是图板");
                }
                else
                {
                    // The picker is given every board sort id in the same space, so it can show
                    // which numbers are taken. The callback stores the chosen number through
                    // MPanelManager.
                    var arg = new SetSortPage.SetSortArg()
                    {
                        disableSort =0,
                        selectedObjSort = mpanle.GetModel().sort,
                        curSortList = MPanelManager.Instance.GetAllPanelSortIdInSpace(spaceId),
                        spaceId = mpanle.GetModel().spaceId,
                        clearSortIdAction = MPanelManager.Instance.ClearSortId
                    };
                    PageManager.Instance.LoadPage(SetSortPage.PageName, arg, (selectedId) =>
                    {
                        MPanelManager.Instance.SetMPanelSortId(mpanle.GetModel().id, (int)selectedId);
                    });
                }

            }
            Hide();
        }

        /// <summary>
        /// Removes the element content of every selected picture, not only the first. It then
        /// clears the selection so no deleted slot stays selected.
        /// </summary>
        private void OnDelElement()
        {
            var selectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            foreach (var slot in selectedSlots)
            {
                ElementMeditor.DeleteElement(slot);
            }
            SelectObjectManager.Instance.DeselectAll();
            Hide();
        }

        /// <summary>
        /// Lets the user pick a new element for the board that contains the first selected picture.
        /// The board is found by walking up from the picture's view.
        /// </summary>
        private void OnReconnectElement()
        {
            var qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {
                var mPanelView = qjSelectedSlots[0].view.GetComponentInParent<MPanelView>();
                var mModel = mPanelView.controller.model;
                var subPartView = mPanelView.GetComponent<SubPartView>();

                // The connect page is opened with the current element id. If at least one element
                // comes back, the selected pictures' element content is deleted, the first choice
                // becomes the board's element, and its objects are built under the board's
                // SubPartView.
                PageManager.Instance.LoadPage(ConnectElementPage.PageName,
                    new ConnectElementPage.PageArgs(true, new List<long> {mModel.elementId}), (list) =>
                    {
                        List<ElementBackVO> reConnectEleList = list as List<ElementBackVO>;
                        if (reConnectEleList.Count > 0)
                        {
                            foreach (var slot in SlotManager.Instance.GetSelectedSlots<QJImageSlotController>())
                            {
                                ElementMeditor.DeleteElement(slot);
                            }

                            mModel.elementId = reConnectEleList[0].id;
                            ElementMeditor.GenerateObjeByElement(reConnectEleList[0], subPartView);
                            SelectObjectManager.Instance.DeselectAll();
                        }
                    });
            }
            Hide();
        }

        /// <summary>
        /// Opens the sort picker for the first selected picture. The list of used numbers is
        /// gathered from the sortNum of every QJImageModel in SlotManager, whatever space it is in.
        /// </summary>
        private void OnSetSortId()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {
                var arg = new SetSortPage.SetSortArg();
                arg.disableSort = 0;
                arg.spaceId = qjSelectedSlots[0].GetModel<QJImageModel>().spaceId;
                arg.clearSortIdAction = SlotManager.Instance.ClearSortId;
                arg.selectedObjSort = qjSelectedSlots[0].GetModel<QJImageModel>().sortNum;
                arg.curSortList = new List<int>();
                foreach (var slotModelBase in SlotManager.Instance.GetAllSlotModels())
                {
                    if (slotModelBase is QJImageModel)
                        arg.curSortList.Add((slotModelBase as QJImageModel).sortNum);
                }

                // Model and controller are captured before the page opens, so the callback updates
                // the same picture even if the selection changes meanwhile. The callback saves the
                // new sort to the server.
                QJImageModel imgModel = qjSelectedSlots[0].GetModel<QJImageModel>();
                var controller = qjSelectedSlots[0];
                PageManager.Instance.LoadPage(SetSortPage.PageName, arg, (selectedId) =>
                {
                    controller.UpdateSort((int)selectedId);
                    NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id, imgModel);
                });
            }
            Hide();
        }

        private void OnEditImg()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {
                PageManager.Instance.LoadPage(EditImgPage.PageName, qjSelectedSlots[0]);
            }
            Hide();
        }

    
        /// <summary>
        /// Puts the first selected picture into the copy manager. Old copy data is cleared first,
        /// so only one picture is held at a time. An empty selection shows a tip and leaves the
        /// menu open.
        /// </summary>
        private void OnCopyImgBtnClicked()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName,"请选择图片进行\"复制\"操作");
                return;
            }
            ExhibitionHallHelper.Instance.copyMgr.ClearData();
            ExhibitionHallHelper.Instance.copyMgr.CopyQJImage(qjSelectedSlots[0].GetModel<QJImageModel>());
            Hide();
        }

        /// <summary>
        /// Moves the selection highlight to the parent image of each selected picture.
        /// </summary>
        private void OnSelectSlot()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            foreach (var slot in qjSelectedSlots)
            {
                var imgController = SlotManager.Instance.GetSlotController<ImageSlotController>(slot.model.parentId);
                imgController.view.SetSelected(true);
            }
            Hide();
        }

        /// <summary>
        /// Asks for confirmation before deleting. Hide runs inside the popup callback, so the menu
        /// stays until the user answers.
        /// </summary>
        private void OnDelete()
        {
            PageManager.Instance.LoadPage(PopWinPage.PageName,"您确定要删除图片吗？" , (confirm) =>
            {
                if ((bool)confirm)
                {
                    PageManager.Instance.LoadPage(UIMaskPage.PageName, null);
                    var willDelImgs = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();

                    // One remove request is sent per selected picture. Each success callback
                    // clears the mask and deletes that slot locally, so a slot stays in the scene
                    // until its own request succeeds. The selection is cleared right away, without
                    // waiting for the requests.
                    foreach (var delImg in willDelImgs)
                    {
                        var slot = delImg;
                        NetApiFactory.GetFactor<SiteImgNetApi>().Remove(slot.id, () =>
                        {
                            PageManager.Instance.UnLoadPage(UIMaskPage.PageName);

                            SlotManager.Instance.DeleteSlot(slot.id);
                        });
                    }

                    SelectObjectManager.Instance.DeselectAll();
                }
                Hide();
            });
        }

        /// <summary>
        /// Opens the text editor to create a text slot on the first selected picture. It stops
        /// quietly if there is no selection, no QJImageView or no BoxCollider, since the text size
        /// comes from that collider.
        /// </summary>
        private void OnAddTextSlot()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots == null || qjSelectedSlots.Count <= 0)
            {
                return;
            }
            
            var qjModel = qjSelectedSlots[0].GetModel<QJImageModel>();
            var qjView = qjSelectedSlots[0].GetView<QJImageView>();
            if (qjView == null)
            {
                return;
            }
            var qjBoxCollider = qjView.GetComponent<BoxCollider>();
            if (qjBoxCollider == null)
            {
                return;
            }
            
            var pageArg = new TextEditPageArg();
            pageArg.isCreateNew = true;
            pageArg.parentType = AttachType.qjImg;
            pageArg.operateTarget = qjView.gameObject;
            pageArg.parentNetId = qjModel.id;
            pageArg.spaceId = qjModel.spaceId;
            // The text sits 0.002 in front of the picture along z. Its size is the collider size
            // with y halved, times 1000. For example, a collider of (0.4, 0.3, 0.01) gives (400,
            // 150, 10).
            pageArg.pos = new Vector3(0, 0, 0.002f);
            pageArg.rot = Quaternion.identity;
            pageArg.size = qjBoxCollider.size.SetY(qjBoxCollider.size.y * 0.5f) * 1000;
            PageManager.Instance.LoadPage("EditTextPage", pageArg);
            Hide();
        }


        /// <summary>
        /// Checked every frame while the left button is held. A click that lands on a selectable
        /// object, such as one of these buttons, leaves a selected object, so this check does not
        /// close the menu in that case.
        /// </summary>
        void LateUpdate()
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
        /// The panel is placed at the screen mouse position. Init then picks which buttons are
        /// visible for the current selection.
        /// </summary>
        public override void Show(object arg,Action<object> _action)
        {
            gameObject.SetActive(true);
            transform.position = Input.mousePosition;
            Init();
        }
        
        /// <summary>
        /// If the first picture's parent image has a non-zero elementId, selecting, deleting and
        /// adding text are hidden. The reconnect and delete-element buttons are always hidden here.
        /// With an empty selection, buttons keep their previous state.
        /// </summary>
        public void Init()
        {
            List<QJImageSlotController> qjSelectedSlots = SlotManager.Instance.GetSelectedSlots<QJImageSlotController>();
            if (qjSelectedSlots.Count > 0)
            {
                var iC = SlotManager.Instance.GetSlotController<ImageSlotController>(qjSelectedSlots[0].model.parentId);
                bool isMImg = iC.model.elementId != 0;
                SelectSlotBtn.gameObject.SetActive(!isMImg);
                DeleteImgBtn.gameObject.SetActive(!isMImg);
                addTextSlotBtn.gameObject.SetActive(!isMImg);
                reconnectElementBtn.gameObject.SetActive(false);
                delElementBtn.gameObject.SetActive(false);
            }
        }
        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
