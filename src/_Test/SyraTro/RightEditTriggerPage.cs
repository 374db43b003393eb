/*
 * Shows a right-click menu for one trigger at the mouse position. From there the user can edit it,
 * reorder its layer, delete it, set its audio, or link, relink and unlink its element. Show stores
 * the TriggerModel passed in, and most handlers act on that stored model. The relink and unlink
 * handlers instead take the first trigger slot currently selected in SlotManager. Every action
 * hides the menu, and so does a left click that lands on no UI object.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class RightEditTriggerPage : BasePage
    {
        /// <summary>
        /// Key passed to PageManager.LoadPage to open this page.
        /// </summary>
        public static string PageName = "RightEditTriggerPage";

        public Button editBtn;
        public Button moveUpBtn;
        public Button moveDownBtn;
        public Button moveTopBtn;
        public Button moveBottomBtn;
        public Button editInspectorBtn;
        public Button deleteBtn;
        public Button audioBtn;
        public Button connectElBtn;
        public Button reconnectElBtn;
        public Button delConnectElBtn;

        /// <summary>
        /// Set by Show and read later by the handlers and by asynchronous callbacks, so it holds
        /// whichever trigger was shown last.
        /// </summary>
        public TriggerModel model;

        /// <summary>
        /// Runs once for the component, and Hide only deactivates the GameObject, so these
        /// listeners stay registered across every Show and Hide.
        /// </summary>
        private void Start()
        {
            editBtn.onClick.AddListener(OnEditBtn);
            deleteBtn.onClick.AddListener(OnDelete);
            moveUpBtn.onClick.AddListener(OnMoveUp);
            moveDownBtn.onClick.AddListener(OnMoveDown);
            editInspectorBtn.onClick.AddListener(OnEditInspectorBtn);
            moveTopBtn.onClick.AddListener(OnMoveTop);
            moveBottomBtn.onClick.AddListener(OnMoveBottom);
            audioBtn.onClick.AddListener(OnAudioBtn);
            connectElBtn.onClick.AddListener(OnConnectElement);
            reconnectElBtn.onClick.AddListener(OnReconnectElement);
            delConnectElBtn.onClick.AddListener(OnDeleteElementBtnClicked);
        }

        /// <summary>
        /// Opens the element picker preselected with the current elementId. The picker's callback
        /// links the first returned element, or unlinks when none comes back. It then saves the
        /// parent QJImage if there is one, and always saves the trigger to the server.
        /// </summary>
        private void OnConnectElement()
        {
            PageManager.Instance.LoadPage(ConnectElementPage.PageName,
            new ConnectElementPage.PageArgs(true,new List<long>() { model.elementId }),
                (list) =>
                {
                    // The picker hands back its selection as an object. Only the first entry is
                    // used, even when several elements come back.
                    var lists = list as List<ElementBackVO>;
                    if (lists.Count > 0)
                    {
                        var backVo = lists[0];
                        
                        model.SetElementId(backVo.id);

                        // The display name is the code followed directly by the name, so code "A1"
                        // and name "Hall" give "A1Hall". The last three values are passed as empty
                        // strings and 0.
                        model.UpdateInfo(backVo.code + backVo.name, backVo.description, backVo.triggerType, backVo.triggerValue,string.Empty,string.Empty,0);
                        
                    }
                    else
                    {
                        // An empty selection unlinks by assigning 0 directly rather than going
                        // through SetElementId.
                        model.elementId = 0;
                    }
                    
                    // A parentId of 0 means there is no parent slot, and the parent update is
                    // skipped.
                    if (model.parentId != 0)
                    {
                        var parent =
                            SlotManager.Instance.GetSlotController<QJImageSlotController>(model.parentId);
                        // The parent's QJImageModel is sent for the current exhibition hall.
                        // ChangeQJImageCreateType runs only after that request completes.
                        NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id,parent.GetModel<QJImageModel>(),
                            () =>
                            {
                                ElementMeditor.ChangeQJImageCreateType(model);
                            });
                    }
                    
                    
                    // Sent on every callback, linked or unlinked. It does not wait for the parent
                    // update above and passes no completion callback.
                    NetApiFactory.GetFactor<TriggerNetApi>().Update(GameManager.Instance.lan, model,null);
                });
            // Hiding does not close the picker. Its callback runs later and reads the model field
            // as it is at that time.
            this.Hide();
        }
        
        /// <summary>
        /// 重新关联单元 交换关联关系
        /// </summary>
        private void OnReconnectElement()
        {
            // Only the first selected trigger is used. With nothing selected, the method returns
            // and the menu stays open.
            var slot = SlotManager.Instance.GetSelectedSlots<TriggerSlotController>();
            if (slot.Count == 0)
                return;
            var triggerModel = slot[0].GetModel<TriggerModel>();
            long elementId = 0;
            MPanelSlotController mPanelCtrl = null;
            QJImageSlotController qjImgCtrl = null;

            Debug.Log($"triggerModel.parentType:{triggerModel.parentType}");
            // Picks the element id to preselect in the picker. For wall, floor, mpanel and
            // textSlot parents it is the trigger's own elementId. For a QJImage created by an
            // MPanel it is the element of the image slot that parents the QJImage. Every other
            // case leaves it at 0.
            switch (triggerModel.parentType)
            {
                case AttachType.wall:
                case AttachType.floor:
                case AttachType.mpanel:
                    elementId = triggerModel.elementId;
                    break;
                
                // qjImgCtrl and mPanelCtrl are captured by the callback below. They get set only
                // in the ByMpanel case, so any other QJImage leaves the callback's qjImg branch
                // doing nothing.
                case AttachType.qjImg:
                    qjImgCtrl =
                        SlotManager.Instance.GetSlotController<QJImageSlotController>(
                            triggerModel.parentId);
                    if (qjImgCtrl != null&&(qjImgCtrl.model as QJImageModel).createType ==
                        QJIMageCreateType.ByMpanel)
                    {
                        var imgCtrl =
                            SlotManager.Instance.GetSlotController<ImageSlotController>(
                                qjImgCtrl.model.parentId);
                        // The MPanel controller is found by walking up from the QJImage view to
                        // the nearest MPanelView.
                        mPanelCtrl =
                            qjImgCtrl.view.GetComponentInParent<MPanelView>().controller as
                                MPanelSlotController;
                        elementId = imgCtrl.model.elementId;
                    }
                    
                    break;
                
                case AttachType.textSlot:
                    elementId = triggerModel.elementId;
                    break;
                
                case AttachType.none:
                case AttachType.trigger:
                default:
                    break;
            }
            
            PageManager.Instance.LoadPage(ConnectElementPage.PageName,
                new ConnectElementPage.PageArgs(true, new List<long>() {elementId}),
                (list) =>
                {
                    var lists = list as List<ElementBackVO>;
                    if (lists.Count > 0)
                    {
                        // Applies the chosen element according to the same parent type the
                        // preselection used.
                        switch (triggerModel.parentType)
                        {
                            case AttachType.wall:
                            case AttachType.floor:
                            case AttachType.mpanel:
                                // On wall, floor and mpanel parents the trigger's own element id
                                // is replaced and saved right away.
                                triggerModel.SetElementId(lists[0].id);
                                NetApiFactory.GetFactor<TriggerNetApi>().Update(GameManager.Instance.lan, triggerModel, null);
                                Debug.Log("墙|地板|图版上的触发器element更新成功");
                                break;
                            case AttachType.qjImg:
                                
                                // Replaces the whole MPanel-created group in order. It deletes the
                                // old element and trigger, points the MPanel at the new element
                                // and saves it, regenerates objects from that element under the
                                // MPanel's SubPartView, and then clears the selection.
                                if (qjImgCtrl != null&&(qjImgCtrl.model as QJImageModel).createType  == QJIMageCreateType.ByMpanel)
                                {
                                    //先删除单元和触发器
                                    ElementMeditor.DeleteElement(slot[0].GetModel<TriggerModel>());

                                    mPanelCtrl.SetElement(lists[0].id);
                                    NetApiFactory.GetFactor<MPanelNetApi>().Update(mPanelCtrl.GetModel());
                                    ElementMeditor.GenerateObjeByElement(
                                        lists[0],
                                        mPanelCtrl.GetView().GetComponent<SubPartView>(),
                                        AttachType.none);
                                    SelectObjectManager.Instance.DeselectAll();
                                    Debug.Log("'三联组件'更新成功");
                                }
                                
                                break;
                            case AttachType.textSlot:
                                // On a textSlot parent only the local id changes, and no server
                                // update is sent here.
                                triggerModel.SetElementId(lists[0].id);
                                break;
                            case AttachType.none:
                            case AttachType.trigger:
                            default:
                                
                                break;
                        }

                        // The success tip appears for every non-empty selection, including parent
                        // types whose branch changed nothing.
                        PageManager.Instance.LoadPage(TipPage.PageName, "重新关联单元成功!", null);
                    }
                });

            this.Hide();
        }

        /// <summary>
        /// Unlinks the element of the first selected trigger through DeleteElement. With nothing
        /// selected, the method returns and the menu stays open.
        /// </summary>
        private void OnDeleteElementBtnClicked()
        {
            var slot = SlotManager.Instance.GetSelectedSlots<TriggerSlotController>();
            if (slot.Count == 0)
                return;
            ElementMeditor.DeleteElement(slot[0].GetModel<TriggerModel>());
            this.Hide();
        }

        #region  图层调整

        /// <summary>
        /// Each layer handler passes the stored model to LayerMeditor, typed as a trigger slot, and
        /// then closes the menu.
        /// </summary>
        private void OnMoveBottom()
        {
            LayerMeditor.MoveBottom<TriggerSlotController>(model);
            Hide();
        }

        private void OnMoveTop()
        {
            LayerMeditor.MoveTop<TriggerSlotController>(model);
            Hide();
        }

        private void OnMoveDown()
        {
            LayerMeditor.MoveDown<TriggerSlotController>(model);
            Hide();
        }

        private void OnMoveUp()
        {
            LayerMeditor.MoveUp<TriggerSlotController>(model);
            Hide();
        }

        #endregion

        #region BasePage

        /// <summary>
        /// Only deactivates the page. The model field keeps its value.
        /// </summary>
        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Places the menu at the mouse's screen position. The link buttons depend on elementId:
        /// with 0 only "connect" shows, and with, say, 7 only "reconnect" and "unlink" show.
        /// </summary>
        public override void Show(object arg, Action<object> _action)
        {
            this.transform.position = Input.mousePosition;
            model = arg as TriggerModel;
            gameObject.SetActive(true);
            connectElBtn.gameObject.SetActive(model.elementId == 0);
            reconnectElBtn.gameObject.SetActive(model.elementId != 0);
            delConnectElBtn.gameObject.SetActive(model.elementId != 0);
        }

        private void OnEditInspectorBtn()
        {
            // The inspector page receives the trigger's controller, not its model.
            PageManager.Instance.LoadPage(TriggerInspectorPage.PageName, model.controller);
            Hide();
        }

        private void OnEditBtn()
        {
            PageManager.Instance.LoadPage(TriggerInfoPage.PageName, model);
            Hide();
        }

        private void OnDelete()
        {
            // The menu hides as soon as the popup is answered, whether yes or no, without waiting
            // for the server.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "您确定要删除触发器吗？", (confirm) =>
            {
                if ((bool) confirm)
                {
                    // The mask page stays up until the remove request completes, and the slot is
                    // then deleted locally.
                    PageManager.Instance.LoadPage(UIMaskPage.PageName);
                    NetApiFactory.GetFactor<TriggerNetApi>().RemoveCommdity(model.id, () =>
                    {
                        PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                        SlotManager.Instance.DeleteSlot(model.id);
                        
                        // A trigger on a QJImage also updates that image's create type after
                        // removal.
                        if (model.parentType == AttachType.qjImg)
                        {
                            var slotCtrl = SlotManager.Instance
                                .GetSlotController<QJImageSlotController>(model.parentId);
                            ElementMeditor.ChangeQJImageCreateType(model);
                        }
                        
                    });
                }

                Hide();
            });
        }

        private void OnAudioBtn()
        {
            // The chosen audio id and type are stored only on the model. No server update is sent
            // here.
            PageManager.Instance.LoadPage(AudioBackPage.PageName, model.audioId, (obj) =>
            {
                var backVo = obj as AudioBackVO;
                model.SetAudio(backVo.id, backVo.audioType);
            });
            Hide();
        }

        #endregion

        /// <summary>
        /// While the left button is held and EventSystem has no selected object, the menu closes.
        /// This dismisses it on clicks outside its buttons.
        /// </summary>
        private void LateUpdate()
        {
            if (Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject == null)
            {
                Hide();
            }
        }
    }
}
