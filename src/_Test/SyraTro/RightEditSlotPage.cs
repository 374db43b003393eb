/*
 * Runs the right-click context menu for selected image slots. The menu opens at the mouse, and
 * each button reads the current selection from SlotManager, acts on it or opens another page, and
 * in most cases then hides the menu. Some actions use only the first selected slot, while color,
 * layer moves, resizing and deletion apply to every selected slot. Server changes, namely deleting
 * a slot that holds an image and adding an image, go through NetApiFactory APIs and update local
 * slots in their callbacks, usually after the menu has already hidden. Copy state lives in
 * ExhibitionHallHelper's copyMgr, which Show also reads to enable pasting.
 */
namespace _Test.SyraTro
{
    using System.Collections.Generic;
    using FENVALIX.ExhibitionHall;
    using UnityEngine.EventSystems;

    public class RightEditSlotPage : BasePage
    {
        public static string PageName = "RightEditSlotPage";
        public UnityEngine.UI.Button SetColorBtn;
        public UnityEngine.UI.Button SetRotateBtn;
        public UnityEngine.UI.Toggle DisplayInWebToggle;
        public UnityEngine.UI.Button AddImgBtn;
        public UnityEngine.UI.Button SameSizeWithModelBtn;
        public UnityEngine.UI.Button MoveUpLayerBtn;
        public UnityEngine.UI.Button MoveDownLayerBtn;
        public UnityEngine.UI.Button SetTopLayerBtn;
        public UnityEngine.UI.Button SetBottomLayerBtn;
        public UnityEngine.UI.Button CutPasteSlotBtn;
        public UnityEngine.UI.Button CopySlotBtn;
        public UnityEngine.UI.Button DeleteSlotBtn;
        public UnityEngine.UI.Button PasteImgBtn;
        public UnityEngine.UI.Button SetMPanleSortBtn;

        /// <summary>
        /// Wires each control to its handler once, when the component starts. SetColorBtn,
        /// CopySlotBtn, PasteImgBtn and CutPasteSlotBtn start hidden, so their handlers run only if
        /// something else shows those buttons.
        /// </summary>
        private void Start()
        {
            this.AddImgBtn.onClick.AddListener(this.OnAddOption);
            this.SetColorBtn.onClick.AddListener(this.OnSetSlot);
            this.SetRotateBtn.onClick.AddListener(this.OnSetRotate);
            this.SameSizeWithModelBtn.onClick.AddListener(this.OnSameSizeWithModel);
            this.MoveUpLayerBtn.onClick.AddListener(this.OnMoveUpLayer);
            this.MoveDownLayerBtn.onClick.AddListener(this.OnMoveDownLayer);
            this.SetTopLayerBtn.onClick.AddListener(this.OnMoveTopLayer);
            this.SetBottomLayerBtn.onClick.AddListener(this.OnMoveBottomLayer);
            this.CutPasteSlotBtn.onClick.AddListener(this.OnCutPasteSlotBtnClicked);
            this.CopySlotBtn.onClick.AddListener(this.OnCopySlotBtnClicked);
            this.DeleteSlotBtn.onClick.AddListener(this.OnDeletSlotBtnClicked);
            this.PasteImgBtn.onClick.AddListener(this.OnPasteImgBtnClicked);
            this.DisplayInWebToggle.onValueChanged.AddListener(this.UpdateDisplayStateInWeb);
            SetMPanleSortBtn.onClick.AddListener(OnSetMPanelSortIdClicked);
            this.SetColorBtn.gameObject.SetActive(false);
            this.CopySlotBtn.gameObject.SetActive(false);
            this.PasteImgBtn.gameObject.SetActive(false);
            this.CutPasteSlotBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Works on the panel that holds the first selected image slot, found through that slot
        /// model's parentId.
        /// </summary>
        private void OnSetMPanelSortIdClicked()
        {
            List<ImageSlotController> selectedImgSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selectedImgSlots.Count > 0)
            {
                MPanelSlotController mpanle =
                    MPanelManager.Instance.GetMPanelController(selectedImgSlots[0].GetModel<ImageSlotModel>().parentId);
                if (mpanle == null)
                {
                    // When no panel is found, the method returns before Hide, so the menu stays
                    // open.
                    return;
                }
                int sort = mpanle.GetModel().sort;
                // A sort value of 0 only shows a tip that the selection is not a board, and opens
                // no sort page.
                if (sort == 0)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName,"当前选择对象不是图板");
                }
                else
                {
                    SetSortPage.SetSortArg arg = new SetSortPage.SetSortArg();
                    arg.disableSort = 0;
                    arg.selectedObjSort = mpanle.GetModel().sort;
                    arg.spaceId = mpanle.GetModel().spaceId;
                    arg.clearSortIdAction = MPanelManager.Instance.ClearSortId;
                    // Candidate sort ids are those of the boards in the selected panel's space.
                    arg.curSortList = MPanelManager.Instance.GetAllPanelSortIdInSpace(arg.spaceId);
                    // The page returns its result as object, and it is cast to int. The closure
                    // holds mpanle, so the sort id goes to the panel found here, even if the
                    // selection changes before the page returns.
                    PageManager.Instance.LoadPage(SetSortPage.PageName,arg,selectedId =>
                    {
                        MPanelManager.Instance.SetMPanelSortId(mpanle.GetModel().id,(int)selectedId);
                    });
                }
            }
            this.Hide();
        }

        /// <summary>
        /// Opens the inspector for the first selected image slot only, then closes the menu.
        /// </summary>
        private void OnSetRotate()
        {
            List<ImageSlotController> selectedImgSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selectedImgSlots.Count > 0)
            {
                PageManager.Instance.LoadPage(SlotInspectorPage.PageName, selectedImgSlots[0]);
            }
            this.Hide();
        }

        private void ShowDisplayState()
        {
            List<ImageSlotController> selectedImgSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selectedImgSlots.Count > 0)
            {
                // The toggle reflects only the first selected slot. It is set without its event, so
                // UpdateDisplayStateInWeb does not run and hide the menu.
                this.DisplayInWebToggle.SetIsOnWithoutNotify(selectedImgSlots[0].GetDisplayStateInWeb());
            }
        }

        /// <summary>
        /// Fires when the user flips the toggle. It writes the new value to the first selected slot
        /// only, then closes the menu.
        /// </summary>
        private void UpdateDisplayStateInWeb(bool value)
        {
            List<ImageSlotController> selectedImgSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selectedImgSlots.Count > 0)
            {
                selectedImgSlots[0].SetDisplayStateInWeb(value);
            }
            this.Hide();
        }

        /// <summary>
        /// 修改图片颜色
        /// </summary>
        public void OnSetSlot()
        {
            List<ImageSlotController> selectSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selectSlots.Count > 0)
            {
                // The color page starts from the last selected slot's color. The callback applies
                // the picked color to every slot in the list captured here, not to whatever is
                // selected when the page returns.
                var default_color = selectSlots[selectSlots.Count - 1].GetModel<ImageSlotModel>().color;
                PageManager.Instance.LoadPage(ColorSelectPage.PageName, default_color, (color) =>
                {
                    foreach (var item in selectSlots)
                    {
                        item.SetColor((UnityEngine.Color)color);
                    }
                });
            }
            this.Hide();
        }

        //移至最下层
        private void OnMoveBottomLayer()
        {
            List<ImageSlotController> imgViews = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            // Each selected slot is moved in turn, in the order SlotManager returns them. The
            // other three layer handlers below follow the same pattern.
            foreach (var item in imgViews)
            {
                LayerMeditor.MoveBottom<ImageSlotController>(item.model as ImageSlotModel);
            }
            this.Hide();
        }

        //移至最上层
        private void OnMoveTopLayer()
        {
            List<ImageSlotController> imgViews = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            foreach (var item in imgViews)
            {
                LayerMeditor.MoveTop<ImageSlotController>(item.model as ImageSlotModel);
            }
            this.Hide();
        }

        private void OnMoveDownLayer()
        {
            List<ImageSlotController> imgViews = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            foreach (var item in imgViews)
            {
                LayerMeditor.MoveDown<ImageSlotController>(item.model as ImageSlotModel);
            }
            this.Hide();
        }

        private void OnMoveUpLayer()
        {
            List<ImageSlotController> imgViews = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            foreach (var item in imgViews)
            {
                LayerMeditor.MoveUp<ImageSlotController>(item.model as ImageSlotModel);
            }
            this.Hide();
        }

        //与模型同尺寸
        private void OnSameSizeWithModel()
        {
            List<ImageSlotController> imgViews = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            foreach (var item in imgViews)
            {
                // Finds the nearest SubPartView on the slot's view or its ancestors. Only one
                // whose name contains M_ is used, and other slots are left unchanged.
                SubPartView mPanelView = item.view.GetComponentInParent<SubPartView>();
                if (mPanelView.name.Contains(ExhibitionHallConst.M_))
                {
                    // The collider size is multiplied by 1000 before SetSize. For example, a
                    // collider of (1.2, 0.8, 0.01) gives (1200, 800, 10).
                    item.SetSize(mPanelView.GetComponent<UnityEngine.BoxCollider>().size * 1000);
                    item.UpdateRotation(UnityEngine.Quaternion.identity);
                    // Rotation is reset to identity and x and y are zeroed, while z keeps the
                    // model's current value.
                    item.UpdatePosition(new UnityEngine.Vector3(0, 0, item.model.position.z));
                }
            }
            this.Hide();
        }

        private void OnDeletSlotBtnClicked()
        {
            List<ImageSlotController> selects =
                SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            // An empty selection shows a tip and returns before Hide, so the menu stays open.
            if (selects.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "没有选中任何卡槽");
                return;
            }

            // The loop runs only inside the confirmation callback. selects was captured before the
            // popup, so the slots deleted are those selected when the button was pressed.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "您确定要删除卡槽吗？", confirm =>
            {
                if ((bool)confirm)
                {
                    foreach (ImageSlotController slot in selects)
                    {
                        List<QJImageSlotController> qjImgSlots = SlotManager.Instance
                            .GetSlotControllersByParentId<QJImageSlotController>(slot.id);
                        // A slot holding an image is removed only after the server removes the
                        // first child image. The local deletes, deselection and success tip run in
                        // that server callback, once for each such slot.
                        if (qjImgSlots.Count > 0)
                        {
                            NetApiFactory.GetFactor<SiteImgNetApi>().Remove(qjImgSlots[0].id,() =>
                            {
                                // When elementId is non-zero, the parent panel's element is set to
                                // 0 and the panel model is sent through MPanelNetApi before the
                                // slots are deleted locally.
                                if (slot.model.elementId != 0)
                                {
                                    MPanelSlotController mPanelController = MPanelManager.Instance.GetMPanelController(slot.model.parentId);
                                    mPanelController.SetElement(0);
                                    NetApiFactory.GetFactor<MPanelNetApi>().Update(mPanelController.GetModel(),null);
                                }
                                SlotManager.Instance.DeleteSlot(qjImgSlots[0].id);
                                SlotManager.Instance.DeleteSlot(slot.id);
                                SelectObjectManager.Instance.DeselectAll();
                                PageManager.Instance.LoadPage(TipPage.PageName,"删除卡槽成功");
                            });
                        }
                        else
                        {
                            // A slot with no image child is deleted locally at once, with no
                            // server call.
                            SlotManager.Instance.DeleteSlot(slot.id);
                        }
                    }
                }
                // Hide runs whether or not the user confirms, and before any server callback above
                // has returned.
                this.Hide();
            });
        }
        
        private void OnPasteImgBtnClicked()
        {
            List<ImageSlotController> selects = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selects.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "没有选中任何卡槽");
                return;
            }
            // Pastes into the first selected slot only. Show enables this button only when copyMgr
            // reports a copied image.
            Singleton<ExhibitionHallHelper>.Instance.copyMgr.PasteQJImage(selects[0].model as ImageSlotModel);
            this.Hide();
        }

        private void OnCutPasteSlotBtnClicked()
        {
            List<ImageSlotController> selects = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selects.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "没有选中任何卡槽");
                return;
            }

            // Cut is copy followed by delete. If the copy failed, CopySlotModel has already shown
            // a tip and nothing is deleted.
            this.CopySlotModel();
            bool copy_state = Singleton<ExhibitionHallHelper>.Instance.copyMgr.CopyImageSlotModelSuccess();
            if (copy_state == false)
            {
                return;
            }

            // The delete step still asks for confirmation. If the user cancels, the copy stays in
            // copyMgr and the slot remains.
            this.OnDeletSlotBtnClicked();
            this.Hide();
        }

        private void OnCopySlotBtnClicked()
        {
            this.CopySlotModel();
            this.Hide();
        }

        private void CopySlotModel()
        {
            List<ImageSlotController> selects = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            if (selects.Count <= 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "没有选中任何卡槽");
                return;
            }

            // Only the first selected slot is copied, even when several slots are selected.
            ImageSlotModel imgAtt = selects[0].GetModel<ImageSlotModel>();
            if (imgAtt == null)
            {
                UnityEngine.Debug.Log("获取ImageSlotModel 失败");
                return;
            }
            
            Singleton<ExhibitionHallHelper>.Instance.copyMgr.ClearData();
            Singleton<ExhibitionHallHelper>.Instance.copyMgr.CopyImgSlot(imgAtt);
            if (Singleton<ExhibitionHallHelper>.Instance.copyMgr.CopyImageSlotModelSuccess() == false)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "复制失败");
                return;
            }
            PageManager.Instance.LoadPage(TipPage.PageName, "\"复制卡槽\"成功");
        }

        void LateUpdate()
        {
            // Closes the menu while the left button is held and the EventSystem has no selected
            // object. Pressing a Selectable such as a Button selects it, so clicks on the menu's
            // own controls do not close it. Unity calls LateUpdate only while the object is
            // active, so this check stops once the menu hides.
            if (UnityEngine.Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject == null)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// arg and _action are ignored. The menu takes everything it needs from the current
        /// selection and from copyMgr.
        /// </summary>
        public override void Show(object arg, System.Action<object> _action)
        {
            this.gameObject.SetActive(true);
            // The menu is placed at the mouse's screen position each time it is shown.
            this.transform.position = UnityEngine.Input.mousePosition;
            this.PasteImgBtn.interactable = Singleton<ExhibitionHallHelper>.Instance.copyMgr.CopyQJImageModelSuccess();
            ShowDisplayState();
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        private void OnAddOption()
        {
            List<ImageSlotController> imgSlots = SlotManager.Instance.GetSelectedSlots<ImageSlotController>();
            // With nothing selected, the handler returns without hiding the menu.
            if (imgSlots.Count == 0)
            {
                return;             
            }
            // Each slot may hold only one image. An existing QJImageSlotController child of the
            // first selected slot blocks adding another.
            if (SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(imgSlots[0].id).Count > 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "一个卡槽只能添加一张图片");
                return;
            }

            PageManager.Instance.LoadPage(ImgBackPage.PageName, ImgBackPage.ShowType.ShowUserAll,imgBackVo=>
            {
                ImgBackVO imgSource = imgBackVo as ImgBackVO;
                // The new image sits at z 0.0001 in front of its slot. It takes the slot's layer
                // and a new sort number from SlotManager.
                var pos = new UnityEngine.Vector3(0, 0, 0.0001f);
                int sortNum = SlotManager.Instance.GetNewSiteImgSortNum();
                UnityEngine.Vector2 imgSlotSize = imgSlots[0].model.size;
                // Utils.GetAdaptSize receives the slot size and the source image's width and
                // height, and its result becomes the new image's size.
                UnityEngine.Vector2 adaptSize = Utils.GetAdaptSize(imgSlotSize.x, imgSlotSize.y,
                    imgSource.width, imgSource.height);
                // The model is built with id 0 and the first selected slot as its parent. The
                // server reply in backVo is applied only after the local slot is created.
                QJImageModel qjImgModel = new QJImageModel(0, imgSlots[0].id, imgSlots[0].model.spaceId, 
                    pos,UnityEngine.Quaternion.identity, adaptSize, imgSource, imgSlots[0].model.layer, sortNum, QJIMageCreateType.ByDefault);
                // The mask page stays up while the request runs and is removed first in the
                // success callback.
                PageManager.Instance.LoadPage(UIMaskPage.PageName);
                NetApiFactory.GetFactor<SiteImgNetApi>().Add(GameManager.Instance.currentExhibitionHall.id,qjImgModel, (SiteImageBackVO backVo) =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    SlotManager.Instance.CreateSlotByModel(qjImgModel);
                    SlotManager.Instance.UpdateData(backVo);
                });
            });
            // Hide runs right after the image picker opens, so the menu is gone before an image is
            // chosen.
            this.Hide();
        }
    }
}
