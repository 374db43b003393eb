/*
 * Lets the user move, rotate and scale one wall board, either through the runtime gizmo or by
 * typing values into nine input fields. Show takes a WallBoardModel, makes the transform of its
 * WallBoardView the gizmo's only target, and starts a coroutine. At the end of each frame in which
 * that transform has changed, the coroutine copies position, rotation and scale into the fields
 * and writes them back into the model. The three toggles choose the gizmo mode. Selecting an input
 * field pauses the refresh, and ending the edit applies the parsed value. Scaling is refused while
 * SlotManager lists any slot controller whose parent id is the board's id. Hide stops the
 * coroutine, disables the gizmo and drops the edited transform.
 */
using FENVALIX.ExhibitionHall;
using RuntimeGizmos;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Show must run before the input handlers or the scale toggle handler fire, because they read
    /// curEditWallBoardTrans and curWallBoardModel, which only Show sets.
    /// </summary>
    public class EditWallBoardPage : BasePage
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        private enum OperateType
        {
            NONE,
            MOVE,
            ROTATE,
            SCALE
        }

        public static string PageName = "EditWallBoardPage";

        /// <summary>
        /// 移动切换开关
        /// </summary>
        public Toggle moveToggle;

        /// <summary>
        /// 旋转切换开关
        /// </summary>
        public Toggle rotateToggle;

        /// <summary>
        /// 缩放切换开关
        /// </summary>
        public Toggle scaleToggle;

        /// <summary>
        /// 确认按钮
        /// </summary>
        public Button confirmBtn;

        /// <summary>
        /// The position fields show and set world position, the rotation fields use Euler angles in
        /// degrees, and the scale fields use local scale.
        /// </summary>
        public InputField posXValueText;
        public InputField posYValueText;
        public InputField posZValueText;
        public InputField rotXValueText;
        public InputField rotYValueText;
        public InputField rotZValueText;
        public InputField scaleXValueText;
        public InputField scaleYValueText;
        public InputField scaleZValueText;

        /// <summary>
        /// Null until Show and again after Hide; the refresh coroutine skips its work while it is
        /// null.
        /// </summary>
        private Transform curEditWallBoardTrans;
        /// <summary>
        /// Its id is used to look up child slots, and it receives SetTransform on each refresh.
        /// Hide does not clear it.
        /// </summary>
        private WallBoardModel curWallBoardModel;

        /// <summary>
        /// Remembers the active mode so that a refused scale can turn the previous toggle back on.
        /// Hide resets it to NONE.
        /// </summary>
        private OperateType curOperateType = OperateType.NONE;
        /// <summary>
        /// A single instance, reused by every yield of the refresh coroutine.
        /// </summary>
        private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

        /// <summary>
        /// 更新变换信息协程
        /// </summary>
        private Coroutine updateTranInfoCoroutine;

        /// <summary>
        /// 是否暂停更新界面上变换信息
        /// </summary>
        private bool pauseUpdateTransform;

        private void Start()
        {
            // Each toggle handler acts only when its toggle turns on; turning a toggle off does
            // nothing.
            moveToggle.onValueChanged.AddListener(OnMoveToggleValueChange);
            rotateToggle.onValueChanged.AddListener(OnRotateToggleValueChange);
            scaleToggle.onValueChanged.AddListener(OnScaleToggleValueChange);

            // Selecting any of miritor fields pauses the coroutine's refresh until editing ends.
            EventTriggerHelper.AddTrigger(posXValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(posYValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(posZValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(rotXValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(rotYValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(rotZValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(scaleXValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(scaleYValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);
            EventTriggerHelper.AddTrigger(scaleZValueText.gameObject, EventTriggerType.Select, OnBeginInputTransform);

            // Ending an edit clears the pause flag in every branch, so the coroutine resumes
            // refreshing on the next frame.
            posXValueText.onEndEdit.AddListener(OnPosXInputEnd);
            posYValueText.onEndEdit.AddListener(OnPosYInputEnd);
            posZValueText.onEndEdit.AddListener(OnPosZInputEnd);
            rotXValueText.onEndEdit.AddListener(OnRotXInputEnd);
            rotYValueText.onEndEdit.AddListener(OnRotYInputEnd);
            rotZValueText.onEndEdit.AddListener(OnRotZInputEnd);
            scaleXValueText.onEndEdit.AddListener(OnScaleXInputEnd);
            scaleYValueText.onEndEdit.AddListener(OnScaleYInputEnd);
            scaleZValueText.onEndEdit.AddListener(OnScaleZInputEnd);

            // Confirm only hides the page. Edits are already on the transform, and the coroutine
            // has copied them into the model.
            confirmBtn.onClick.AddListener(OnConfirm);
        }
        private void Update()
        {

        }

        private void OnMoveToggleValueChange(bool isToggle)
        {
            if (isToggle)
            {
                curOperateType = OperateType.MOVE;
                TransformGizmo.Instance.transformType = TransformType.Move;
            }
        }
        private void OnRotateToggleValueChange(bool isToggle)
        {
            if (isToggle)
            {
                curOperateType = OperateType.ROTATE;
                TransformGizmo.Instance.transformType = TransformType.Rotate;
            }
        }
        private void OnScaleToggleValueChange(bool isToggle)
        {
            if (isToggle)
            {
                /// 如果墙面上有物体，不允许缩放，防止摆放出界
                if (SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(curWallBoardModel.id).Count > 0)
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "当前墙板有子物体，不允许缩放", null);
                    // Turning the earlier mode's toggle back on fires that toggle's listener,
                    // which restores curOperateType and the gizmo mode. NONE and SCALE both fall
                    // back to move.
                    switch (curOperateType)
                    {
                        case OperateType.NONE:
                            moveToggle.isOn = true;
                            break;
                        case OperateType.MOVE:
                            moveToggle.isOn = true;
                            break;
                        case OperateType.ROTATE:
                            rotateToggle.isOn = true;
                            break;
                        default:
                            moveToggle.isOn = true;
                            break;
                    }
                    return;
                }
                curOperateType = OperateType.SCALE;
                TransformGizmo.Instance.transformType = TransformType.Scale;
            }
        }

        private void OnBeginInputTransform(BaseEventData data)
        {
            // Stays true until one of the end-edit handlers clears it, so the coroutine does not
            // overwrite text while the user is typing.
            pauseUpdateTransform = true;
        }
        private void OnPosXInputEnd(string s)
        {
            // float.TryParse follows the current culture, so which decimal separator is accepted
            // depends on the system locale.
            if (float.TryParse(s, out float posX))
            {
                // Rebuilds the world position with only X replaced and Y and Z read back from the
                // transform. The Y and Z handlers follow the same pattern.
                curEditWallBoardTrans.position = new Vector3(posX, curEditWallBoardTrans.position.y, curEditWallBoardTrans.position.z);
            }
            else
            {
                // When parsing fails, a tip is shown and the field is reset to the transform's
                // current value, so it never keeps text that failed to parse.
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                posXValueText.text = curEditWallBoardTrans.position.x.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnPosYInputEnd(string s)
        {
            if (float.TryParse(s, out float posY))
            {
                curEditWallBoardTrans.position = new Vector3(curEditWallBoardTrans.position.x, posY, curEditWallBoardTrans.position.z);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                posYValueText.text = curEditWallBoardTrans.position.y.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnPosZInputEnd(string s)
        {
            if (float.TryParse(s, out float posZ))
            {
                curEditWallBoardTrans.position = new Vector3(curEditWallBoardTrans.position.x, curEditWallBoardTrans.position.y, posZ);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                posZValueText.text = curEditWallBoardTrans.position.z.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnRotXInputEnd(string s)
        {
            if (float.TryParse(s, out float rotX))
            {
                // The other two angles come from eulerAngles, which Unity reports between 0 and
                // 360. Typing -30 here therefore shows as 330 after the next refresh. A rotation
                // rebuilt from Euler angles can also read back as a different but equivalent
                // triple.
                curEditWallBoardTrans.rotation = Quaternion.Euler(rotX, curEditWallBoardTrans.rotation.eulerAngles.y, curEditWallBoardTrans.rotation.eulerAngles.z);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                rotXValueText.text = curEditWallBoardTrans.rotation.eulerAngles.x.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnRotYInputEnd(string s)
        {
            if (float.TryParse(s, out float rotY))
            {
                curEditWallBoardTrans.rotation = Quaternion.Euler(curEditWallBoardTrans.rotation.eulerAngles.x, rotY, curEditWallBoardTrans.rotation.eulerAngles.z);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                rotYValueText.text = curEditWallBoardTrans.rotation.eulerAngles.y.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnRotZInputEnd(string s)
        {
            if (float.TryParse(s, out float rotZ))
            {
                curEditWallBoardTrans.rotation = Quaternion.Euler(curEditWallBoardTrans.rotation.eulerAngles.x, curEditWallBoardTrans.rotation.eulerAngles.y, rotZ);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                rotZValueText.text = curEditWallBoardTrans.rotation.eulerAngles.z.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnScaleXInputEnd(string s)
        {
            // A refused scale still resets the field and clears the pause flag before returning.
            // Without that, the refresh would stay paused until another edit ends.
            if (HasChildSlots())
            {
                scaleXValueText.text = curEditWallBoardTrans.localScale.x.ToString();
                pauseUpdateTransform = false;
                return;
            }
            if (float.TryParse(s, out float scaleX))
            {
                // Scale uses localScale, whereas position uses world space. Zero and negative
                // values parse successfully and are applied as typed.
                curEditWallBoardTrans.localScale = new Vector3(scaleX, curEditWallBoardTrans.localScale.y, curEditWallBoardTrans.localScale.z);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                scaleXValueText.text = curEditWallBoardTrans.localScale.x.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnScaleYInputEnd(string s)
        {
            if (HasChildSlots())
            {
                scaleYValueText.text = curEditWallBoardTrans.localScale.y.ToString();
                pauseUpdateTransform = false;
                return;
            }
            if (float.TryParse(s, out float scaleY))
            {
                curEditWallBoardTrans.localScale = new Vector3(curEditWallBoardTrans.localScale.x, scaleY, curEditWallBoardTrans.localScale.z);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                scaleYValueText.text = curEditWallBoardTrans.localScale.y.ToString();
            }
            pauseUpdateTransform = false;
        }
        private void OnScaleZInputEnd(string s)
        {
            if (HasChildSlots())
            {
                scaleZValueText.text = curEditWallBoardTrans.localScale.z.ToString();
                pauseUpdateTransform = false;
                return;
            }
            if (float.TryParse(s, out float scaleZ))
            {
                curEditWallBoardTrans.localScale = new Vector3(curEditWallBoardTrans.localScale.x, curEditWallBoardTrans.localScale.y, scaleZ);
            }
            else
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数设置非法", null);
                scaleZValueText.text = curEditWallBoardTrans.localScale.z.ToString();
            }
            pauseUpdateTransform = false;
        }

        /// <summary>
        /// Shows the same tip as the scale toggle and returns true when SlotManager lists any slot
        /// controller whose parent id is this board's id. All three scale input handlers call it
        /// before parsing.
        /// </summary>
        private bool HasChildSlots()
        {
            if (SlotManager.Instance.GetSlotControllersByParentId<ASlotControllerBase>(curWallBoardModel.id).Count > 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前墙板有子物体，不允许缩放", null);
                return true;
            }
            return false;
        }

        private void OnConfirm()
        {
            Hide();
        }

        /// <summary>
        /// 变换信息发生变化时更新ui属性区域
        /// </summary>
        private IEnumerator UpdateTransformInfo()
        {
            // Loops until Hide stops it, checking once per frame at end of frame.
            while (true)
            {
                // Skips the refresh while a field is being edited, after Hide, or when Unity has
                // not marked the transform as changed.
                if (!pauseUpdateTransform && curEditWallBoardTrans != null && curEditWallBoardTrans.hasChanged)
                {
                    posXValueText.text = curEditWallBoardTrans.position.x.ToString();
                    posYValueText.text = curEditWallBoardTrans.position.y.ToString();
                    posZValueText.text = curEditWallBoardTrans.position.z.ToString();
                    rotXValueText.text = curEditWallBoardTrans.rotation.eulerAngles.x.ToString();
                    rotYValueText.text = curEditWallBoardTrans.rotation.eulerAngles.y.ToString();
                    rotZValueText.text = curEditWallBoardTrans.rotation.eulerAngles.z.ToString();
                    scaleXValueText.text = curEditWallBoardTrans.localScale.x.ToString();
                    scaleYValueText.text = curEditWallBoardTrans.localScale.y.ToString();
                    scaleZValueText.text = curEditWallBoardTrans.localScale.z.ToString();
                    // Writing back into the model here keeps the model in step with both gizmo
                    // drags and typed values.
                    curWallBoardModel.SetTransform(curEditWallBoardTrans);
                }
                yield return waitForEndOfFrame;
            }
        }

        /// <summary>
        /// Disables the page and the gizmo, stops the refresh using the handle stored by Show, and
        /// returns the mode to NONE.
        /// </summary>
        public override void Hide()
        {
            gameObject.SetActive(false);
            TransformGizmo.Instance.enabled = false;
            StopCoroutine(updateTranInfoCoroutine);
            curEditWallBoardTrans = null;
            curOperateType = OperateType.NONE;
        }

        public override void Show(object args, System.Action<object> action)
        {
            // Any argument that is not a WallBoardModel only shows a tip and leaves the page
            // inactive.
            var wallBoardModel = args as WallBoardModel;
            if (wallBoardModel == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "传递参数不是WallBoardModel", null);
                return;
            }
            curEditWallBoardTrans = wallBoardModel.controller.GetView<WallBoardView>().transform;
            curWallBoardModel = wallBoardModel;

            gameObject.SetActive(true);
            TransformGizmo.Instance.enabled = true;
            // Clearing first ensures this board is the gizmo's only target.
            TransformGizmo.Instance.ClearTargets(true);
            TransformGizmo.Instance.AddTarget(curEditWallBoardTrans, true);
            // The handle is kept so that Hide can stop this coroutine.
            updateTranInfoCoroutine = StartCoroutine(UpdateTransformInfo());
            // Turning move on fires its listener, which puts the gizmo in move mode. Unity raises
            // no change event if the toggle is already on.
            moveToggle.isOn = true;
        }
    }
}
