/*
 * Inspector panel that edits one image slot, an ImageSlotController, through sliders and input
 * fields. Show takes the controller from args and copies its model's size, height, colour,
 * rotation and distance into the controls. It also sets the distance slider's minimum from what
 * the slot is attached to. Each control writes back through SetSize, SetHeight, SetColor,
 * UpdateRotation or SetDistance. Notifications hide the panel on deselect-all and refresh the size
 * fields when this slot's size changes.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SlotInspectorPage : BasePage
    {
        public static string PageName = "SlotInspectorPage";

        public Slider xSlider;
        public Slider ySlider;
        public Slider zSlider;

        //距离场景的层级
        public Slider distanceFromParent;
        public InputField distanceInput;
        public InputField xInput;
        public InputField yInput;
        public InputField zInput;
        public Button closeBtn;

        /// <summary>
        /// Each rotation handler rebuilds this from the model's current rotation, with one axis
        /// replaced, before passing it to UpdateRotation.
        /// </summary>
        private Vector3 angle;

        /// <summary>
        /// Show sets this and the control handlers read it, so it must be non-null before any
        /// control fires.
        /// </summary>
        ImageSlotController imgSlot;

        public Text slotWidthText;
        public Text slotHeightText;

        public InputField slotWidthInput;
        public InputField slotHeightInput;

        //展品高度
        public InputField heightInput;

        public Button colorSettingBtn;

        void Awake()
        {
            // Any deselect-all notification hides the panel; OnDeSelectAll ignores its data.
            NotificationCenter.Instance.AddListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);
        }

        // Start is called before the first frame update
        void Start()
        {
            xSlider.onValueChanged.AddListener(OnSetXRoate);
            // Only the x slider is limited here, to -90..90, the same range OnInputX clamps typed
            // values to. The y and z sliders keep the range set on the component.
            xSlider.maxValue = 90;
            xSlider.minValue = -90;

            ySlider.onValueChanged.AddListener(OnSetYRoate);
            zSlider.onValueChanged.AddListener(OnSetZRoate);

            heightInput.onEndEdit.AddListener(OnSetHeight);

            xInput.onEndEdit.AddListener(OnInputX);
            yInput.onEndEdit.AddListener(OnInputY);
            zInput.onEndEdit.AddListener(OnInputZ);

            // Start wires the listeners only once; later Shows refresh these fields themselves.
            slotWidthInput.text = imgSlot.model.size.x.ToString();
            slotHeightInput.text = imgSlot.model.size.y.ToString();
            slotWidthInput.onEndEdit.AddListener(OnSlotWidthInput);
            slotHeightInput.onEndEdit.AddListener(OnSlotHeightInput);

            closeBtn.onClick.AddListener(Hide);

            colorSettingBtn.onClick.AddListener(OnColorSettingBtn);

            distanceFromParent.onValueChanged.AddListener(OnDistanceForParentChanged);
            distanceInput.text = (imgSlot.model as ImageSlotModel).distance.ToString();
            distanceInput.onEndEdit.AddListener(OnDistanceInput);

            // This listener is removed in OnDestroy, like the deselect one.
            NotificationCenter.Instance.AddListener(ImageSlotController.SIZE_CHANGE_EVENT, OnSizeChange);
        }

        void OnSlotWidthInput(string value)
        {
            float width = 0;
            if(float.TryParse(value, out width))
            {
                // The new size is built from the model's current size through SetX, using the
                // parsed width. Text that doesn't parse changes nothing.
                Vector3 size = imgSlot.model.size.SetX(width);
                imgSlot.SetSize(size);
            }
        }

        void OnSlotHeightInput(string value)
        {
            float height = 0;
            if (float.TryParse(value, out height))
            {
                Vector3 size = imgSlot.model.size.SetY(height);
                imgSlot.SetSize(size);
            }
        }

        void OnDistanceInput(string value)
        {
            int distance = 0;
            if(int.TryParse(value,out distance))
            {
                // Only a lower bound is applied, and the field is rewritten so a raised value is
                // shown. For example, with a minimum of 150, typing 40 shows 150 and calls
                // SetDistance(150).
                if(distance < distanceFromParent.minValue)
                {
                    distance = (int)distanceFromParent.minValue;
                }
                distanceInput.text = distance.ToString();
                imgSlot.SetDistance(distance);
            }
        }

        void OnSizeChange(object obj)
        {
            // Events for other slots, or with a payload that isn't an ImageSlotModel (the
            // null-conditional gives null), are ignored.
            if (obj == null)
                return;
            if ((obj as ImageSlotModel)?.id == imgSlot.id)
            {
                slotWidthText.text = imgSlot.model.size.x.ToString("f0");
                slotHeightText.text = imgSlot.model.size.y.ToString("f0");

                slotWidthInput.text = imgSlot.model.size.x.ToString("f0");
                slotHeightInput.text = imgSlot.model.size.y.ToString("f0");

                // The height is size.y scaled by 0.001; for example, size.y 1500 gives
                // SetHeight(1.5).
                imgSlot.SetHeight(imgSlot.model.size.y * 0.001f);

            }
        }

        public void OnSetHeight(string value)
        {
            float height = 0;
            if (float.TryParse(value, out height))
            {
                // Typed values go to SetHeight unscaled, unlike the 0.001 scaling in OnSizeChange.
                imgSlot.SetHeight(height);
            }
        }

        void OnColorSettingBtn()
        {
            Color imgColor = imgSlot.GetModel<ImageSlotModel>().color;
            // ColorSelectPage opens with the slot's current colour and returns the chosen Color.
            // That colour is applied to the slot and to the button's own Image, which is the same
            // Image that Show tints.
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, imgColor, (colorBackVo) =>
            {
                imgSlot.SetColor((Color)colorBackVo);
                GameObject colorObj = colorSettingBtn.transform.GetComponent<Image>().gameObject;
                GameObject contextobj = colorObj.GetComponent<Image>().gameObject;
                contextobj.GetComponent<Image>().color = (Color)colorBackVo;
            });
        }

        void OnDistanceForParentChanged(float value)
        {
            imgSlot.SetDistance((int)value);
            distanceInput.text = value.ToString("f0");
        }

        public void OnSetXRoate(float value)
        {
            // eulerAngles comes back in the 0..360 range, so the two kept axes stay in that form
            // while the slider value (for example -30) replaces one axis; Quaternion.Euler accepts
            // either form.
            angle = imgSlot.model.rotation.eulerAngles.SetX( value);
            xInput.text = value.ToString("f1");
            imgSlot.UpdateRotation(Quaternion.Euler(angle));
        }

        public void OnSetYRoate(float value)
        {
            angle = imgSlot.model.rotation.eulerAngles.SetY( value);
            yInput.text = value.ToString("f1");
            imgSlot.UpdateRotation(Quaternion.Euler(angle));
        }

        public void OnSetZRoate(float value)
        {
            angle = imgSlot.model.rotation.eulerAngles.SetZ( value);
            zInput.text = value.ToString("f1");
            imgSlot.UpdateRotation(Quaternion.Euler(angle));
        }

        void OnInputX(string value)
        {
            float x = 0;
            if (float.TryParse(value, out x))
            {
                // These checks match the x slider's range; for example, 120 becomes 90 and the
                // field is reset to "90". Typed y and z values are not clamped.
                if (x > 90)
                {
                    x = 90;
                    xInput.text = "90";
                }
                if (x < -90)
                {
                    x = -90;
                    xInput.text = "-90";
                }
                angle = imgSlot.model.rotation.eulerAngles.SetX(x);
                imgSlot.UpdateRotation(Quaternion.Euler(angle));
            }
        }

        void OnInputY(string value)
        {
            float y = 0;
            if (float.TryParse(value, out y))
            {
                angle = imgSlot.model.rotation.eulerAngles.SetY( y);
                imgSlot.UpdateRotation(Quaternion.Euler(angle));
            }
        }

        void OnInputZ(string value)
        {
            float z = 0;
            if (float.TryParse(value, out z))
            {
                angle = imgSlot.model.rotation.eulerAngles.SetZ( z);
                imgSlot.UpdateRotation(Quaternion.Euler(angle));
            }
        }

        public override void Show(object args, Action<object> action)
        {
            // args must be an ImageSlotController; anything else leaves imgSlot null, and the next
            // line then throws.
            imgSlot = args as ImageSlotController;

            slotWidthText.text = imgSlot.model.size.x.ToString("f0");
            slotHeightText.text = imgSlot.model.size.y.ToString("f0");

            heightInput.text = imgSlot.GetModel<ImageSlotModel>().heightToFloor.ToString("f0");

            colorSettingBtn.transform.GetComponent<Image>().color = imgSlot.GetModel<ImageSlotModel>().color;

            // The page is activated only after imgSlot is set, so on the first activation Start
            // reads imgSlot.model from a real slot.
            gameObject.SetActive(true);

            xInput.text = imgSlot.model.rotation.eulerAngles.x.ToString("f0");
            yInput.text = imgSlot.model.rotation.eulerAngles.y.ToString("f0");
            zInput.text = imgSlot.model.rotation.eulerAngles.z.ToString("f0");

            slotWidthInput.text = imgSlot.model.size.x.ToString("f0");
            slotHeightInput.text = imgSlot.model.size.y.ToString("f0");

            distanceInput.text = (imgSlot.model as ImageSlotModel).distance.ToString("f0");
            // The range goes back to 0..10000 for every slot before the slot-specific minimum is
            // worked out below.
            distanceFromParent.maxValue = 10000;
            distanceFromParent.minValue = 0;

            ImageSlotModel model = imgSlot.GetModel<ImageSlotModel>();
            float min = 0;
            // The minimum depends on the attach type and direction; attach types not listed keep a
            // minimum of 0.
            switch (model.parentType)
            {
                case AttachType.wall:
                case AttachType.mpanel:
                    if (model.direction == SlotDirection.Vertical)//垂直放置的
                    {
                        // Half the slot width times 0.001, plus LAYER_OFFSET, is divided back by
                        // 0.001. For example, a width of 800 gives 400 + LAYER_OFFSET × 1000.
                        min = (imgSlot.model.size.x * 0.5f * 0.001f + ExhibitionHallConst.LAYER_OFFSET) / 0.001f;
                    }
                    else//水平放置的
                    {
                        // Horizontal wall or panel slots get a fixed minimum of 10.
                        min = 10;
                    }
                    break;
                case AttachType.floor:
                    if (model.direction == SlotDirection.Vertical)
                    {
                        SpaceSlotController spaceSlot = SpaceManager.Instance.GetSpaceInfoContainsPosition(model.position);
                        min = spaceSlot == null ? 150 : spaceSlot.GetModel<SpaceSlotModel>().floorHeight;
                        min = 0;

                    }
                    else
                    {
                        // Horizontal floor slots get a fixed minimum of 150.
                        min = 150;
                    }
                    break;
            }
            // The slot's own distance is set first without the event, so the previous slot's value
            // is never clamped into this slot. A stored distance below the minimum is then raised
            // to it, which fires OnDistanceForParentChanged and calls SetDistance.
            distanceFromParent.SetValueWithoutNotify(model.distance);
            distanceFromParent.minValue = min;


            distanceFromParent.value = model.distance;
        }
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        void OnDeSelectAll(object data)
        {
            Hide();
        }

        private void OnDestroy()
        {
            NotificationCenter.Instance.RemoveListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);
            NotificationCenter.Instance.RemoveListener(ImageSlotController.SIZE_CHANGE_EVENT, OnSizeChange);
        }
    }
}
