/*
 * Runs the right-click menu for a text slot. Show stores the TextSlotModel it receives and sets
 * the background button's label. Every later handler except trigger creation works on that stored
 * model, so Show must run first with a TextSlotModel argument. Each handler does one thing, such
 * as editing, deleting, toggling the background, changing layers or adding a trigger through
 * TriggerNetApi, and then hides the menu. Server-side changes update local slots only in their
 * callbacks.
 */
namespace _Test.SyraTro
{
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using FENVALIX.ExhibitionHall;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class RightEditTextPage : BasePage
    {
        public static string PageName = "RightEditTextPage";
        public Button editTextBtn;            /// 编辑
        public Button delTextBtn;             /// 删除
        public Button hideBgBtn;              /// 隐藏背景
        public Button addHorizontalSlotBtn;   /// 添加水平的触发器
        public Button addVerticalSlotBtn;     /// 添加垂直的触发器
        public Button moveTopBtn;             /// 移至最上层
        public Button moveBottomBtn;          /// 移至最下层
        public Button moveUpBtn;              /// 上移一层
        public Button moveDownBtn;            /// 下移一层

        #region LogicData
        /// <summary>
        /// Set by Show and read by every handler except OnAddTrigger. It keeps the model from the
        /// last Show until the next one.
        /// </summary>
        TextSlotModel textSlotModel;
        #endregion

        void Start()
        {
            this.editTextBtn.onClick.AddListener(this.OnEditText);
            this.delTextBtn.onClick.AddListener(this.OnDeleteText);
            this.hideBgBtn.onClick.AddListener(this.OnHideBgClick);
            this.addHorizontalSlotBtn.onClick.AddListener(this.OnHorizontalSlotBtn);
            this.addVerticalSlotBtn.onClick.AddListener(this.OnAddVerticalSlotBtn);
            this.moveTopBtn.onClick.AddListener(this.OnMoveTopBtn);
            this.moveBottomBtn.onClick.AddListener(this.OnMoveBottomBtn);
            this.moveUpBtn.onClick.AddListener(this.OnMoveUpBtn);
            this.moveDownBtn.onClick.AddListener(this.OnMoveDownBtn);
        }

        void LateUpdate()
        {
            // Closes the menu when the left button is held and no UI object is selected, so clicks
            // on the menu's own buttons still work.
            if (UnityEngine.Input.GetMouseButton(0) && EventSystem.current.currentSelectedGameObject == null)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Opens EditTextPage in edit mode on the stored model, passing its current text and
        /// background colors. parentType is always passed as qjImg, whatever the model's own
        /// parentType is.
        /// </summary>
        private void OnEditText()
        {
            TextEditPageArg arg = new TextEditPageArg();
            arg.isCreateNew = false;
            arg.operateTarget = this.textSlotModel;
            arg.parentType = AttachType.qjImg;
            arg.textColor = this.textSlotModel.color;
            arg.bgColor = this.textSlotModel.bgColor;
            PageManager.Instance.LoadPage("EditTextPage",arg);
            this.Hide();
        }

        private void OnDeleteText()
        {
            // Local slots are removed only after the server removes the text: first every slot
            // whose parent is this text, then the text slot itself. Hide runs at once, before that
            // callback.
            NetApiFactory.GetFactor<TextSlotNetApi>().Remove(textSlotModel.id, () =>
            {
                List<ASlotControllerBase> items = SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(textSlotModel.id);
                foreach (ASlotControllerBase item in items)
                {
                    SlotManager.Instance.DeleteSlot(item.id);
                }
                SlotManager.Instance.DeleteSlot(textSlotModel.id);
            });
           
            this.Hide();
        }

        private void OnHorizontalSlotBtn()
        {
            OnAddTrigger(SlotDirection.Horizontal);
        }

        private void OnAddVerticalSlotBtn()
        {
            OnAddTrigger(SlotDirection.Vertical);
        }

        /// <summary>
        /// Uses the first selected TextSlotController rather than the stored model. When none is
        /// selected, the method only hides the menu.
        /// </summary>
        private void OnAddTrigger(SlotDirection direction)
        {
            List<TextSlotController> selectslots = SlotManager.Instance.GetSelectedSlots<TextSlotController>();
            if (selectslots.Count > 0)
            {
                TextSlotController slot = selectslots[0];

                /// 添加触发器
                List<TriggerSlotController> items = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(slot.id);
                // Each new trigger goes above the earlier ones. A text slot on layer 3 that
                // already has two triggers gives layer 3 + 1 + 2 = 6.
                int triggerLayer = slot.model.layer + 1 + items.Count;
                UnityEngine.Vector3 textSlotTrueSize = slot.GetModel<TextSlotModel>().GetTextSlotSize();
                //传的尺寸是组件内部的文字尺寸
                TriggerModel model = new TriggerModel(slot.model.spaceId, AttachType.textSlot, slot.id,
                    textSlotTrueSize * 0.5f, triggerLayer, direction,SlotManager.Instance.GetNewSortNum<TriggerSlotController>());
                // Position starts at zero and rotation at identity. A horizontal trigger whose
                // parent type is neither wall nor mpanel keeps both values.
                var pos = UnityEngine.Vector3.zero;
                var rotation = UnityEngine.Quaternion.identity;
                if (direction == SlotDirection.Horizontal)
                {
                    //触发器朝前，向墙内偏移。
                    if (slot.GetModel<TextSlotModel>().parentType == AttachType.wall)
                        pos += new UnityEngine.Vector3(0, 0, -0.004f);
                    else if (slot.GetModel<TextSlotModel>().parentType == AttachType.mpanel)
                        pos += new UnityEngine.Vector3(0, 0, 0.004f);
                }
                else if (SlotDirection.Vertical == direction)
                {
                    //先向墙外偏移一个尺寸，再继续偏移。触发器向下平躺，所以沿z轴偏移(mm)/0.001 = m，其实还是真实尺寸
                    pos += new UnityEngine.Vector3(0, 0, textSlotTrueSize.x * 0.5f * 0.001f);
                    //再转90度
                    rotation.eulerAngles += new UnityEngine.Vector3(0, 90, 0);
                }

                // For a vertical trigger, the z offset is half the text slot's x size times 0.001,
                // so an x of 400 gives 0.2, and the rotation is 90 degrees about y.
                model.position = pos;
                model.rotation = rotation;
                // The mask page stays up while the server adds the trigger. The local slot is
                // created from the same model and then updated with the server reply.
                PageManager.Instance.LoadPage(UIMaskPage.PageName);
                NetApiFactory.GetFactor<TriggerNetApi>().Add(model, (CommodityBackVO backvo) =>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    SlotManager.Instance.CreateSlotByModel(model);
                    SlotManager.Instance.UpdateData(backvo);
                });
            }
            this.Hide();
        }

        /// <summary>
        /// args must be a TextSlotModel. Anything else leaves the field null, and the IsBgDisplayed
        /// call then throws. The action argument is ignored.
        /// </summary>
        public override void Show(object args,Action<object> action)
        {
            this.transform.position = UnityEngine.Input.mousePosition;
            this.textSlotModel = args as TextSlotModel;
            // The label is chosen from the current background state, so the button offers the
            // opposite action.
            if (this.textSlotModel.IsBgDisplayed())
            {
                this.hideBgBtn.GetComponentInChildren<Text>().text = "隐藏背景";
            }
            else
            {
                this.hideBgBtn.GetComponentInChildren<Text>().text = "显示背景";
            }
            this.gameObject.SetActive(true); ;
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Flips the stored model's background state by passing the negated current value.
        /// </summary>
        private void OnHideBgClick()
        {
            SetDisplayBg(!this.textSlotModel.IsBgDisplayed());
        }

        /// <summary>
        /// Casts the stored model's controller to TextSlotController to set the background, then
        /// closes the menu.
        /// </summary>
        private void SetDisplayBg(bool isDisplay)
        {
            (this.textSlotModel.controller as TextSlotController).SetDisplayBg(isDisplay);
            this.Hide();
        }

        //移至最上层
        private void OnMoveTopBtn()
        {
            // Layer moves act on the stored model only, not on the current selection, and the
            // three handlers below do the same.
            LayerMeditor.MoveTop<TextSlotController>(this.textSlotModel);
            this.Hide();
        }

        //移至最下层
        private void OnMoveBottomBtn()
        {
            LayerMeditor.MoveBottom<TextSlotController>(this.textSlotModel);
            this.Hide();
        }

        //上移一层
        private void OnMoveUpBtn()
        {
            LayerMeditor.MoveUp<TextSlotController>(this.textSlotModel);
            this.Hide();
        }

        //下移一层
        private void OnMoveDownBtn()
        {
            LayerMeditor.MoveDown<TextSlotController>(this.textSlotModel);
            this.Hide();
        }
    }
}
