/*
 * Inspector panel for one trigger slot. Show binds a TriggerSlotController, then fills the size
 * labels, the size, rotation and distance inputs, the color swatch and the distance slider from
 * its model. Sliders and input fields write each edit straight back through the controller's
 * UpdateSize, UpdateRotation, SetDistance and SetColor. Size changes made elsewhere arrive as a
 * size-change notification and refresh the size fields only when they concern the bound trigger. A
 * deselect-all notification hides the page, and OnDestroy removes both notification listeners.
 */
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class TriggerInspectorPage : BasePage
    {
        public static string PageName = "TriggerInspectorPage";


        public Slider xSlider;
        public Slider ySlider;
        public Slider zSlider;
        public Slider distanceFromParent;

        public InputField distanceInput;
        public InputField xInput;
        public InputField yInput;
        public InputField zInput;
        public Button closeBtn;

        /// <summary>
        /// Scratch Euler angles shared by all six rotation handlers; each one overwrites it before
        /// use, so it carries no state between calls.
        /// </summary>
        private Vector3 angle;
    

        /// <summary>
        /// Registered in Awake so that a deselect-all hides the page from its first activation on;
        /// it stays registered while the page is hidden.
        /// </summary>
        private void Awake()
        {
            NotificationCenter.Instance.AddListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);
        }

        /// <summary>
        /// Start reads slotCtrl.model, so it depends on Show having assigned slotCtrl before the
        /// page was first activated, which Show does before SetActive(true).
        /// </summary>
        private void Start()
        {
            xSlider.onValueChanged.AddListener(OnSetXRoate);
            // Pitch is limited to -90..90, the same range OnInputX clamps typed values to; the Y
            // and Z sliders keep the ranges set on the component.
            xSlider.maxValue = 90;
            xSlider.minValue = -90;
            ySlider.onValueChanged.AddListener(OnSetYRoate);
            zSlider.onValueChanged.AddListener(OnSetZRoate);

            xInput.onEndEdit.AddListener(OnInputX);
            yInput.onEndEdit.AddListener(OnInputY);
            zInput.onEndEdit.AddListener(OnInputZ);

            slotWidthInput.text = slotCtrl.model.size.x.ToString();
            slotHeightInput.text = slotCtrl.model.size.y.ToString();
            slotWidthInput.onEndEdit.AddListener(OnSlotWidthInput);
            slotHeightInput.onEndEdit.AddListener(OnSlotHeightInput);

            closeBtn.onClick.AddListener(Hide);
            colorSettingBtn.onClick.AddListener(OnColorSettingBtn);

            distanceFromParent.onValueChanged.AddListener(OnDistanceForParentChanged);
            distanceInput.text = (slotCtrl.model as TriggerModel).distance.ToString();
            distanceInput.onEndEdit.AddListener(OnDistanceInput);

            // This listener is removed in OnDestroy, like the deselect one.
            NotificationCenter.Instance.AddListener(TriggerSlotController.SIZE_CHANGE_EVENT, OnSizeChange);
        }

        /// <summary>
        /// Text that does not parse as a float is ignored and stays in the field; otherwise only
        /// the width changes and the height is kept from the model.
        /// </summary>
        private void OnSlotWidthInput(string value)
        {
            float width = 0;
            if (float.TryParse(value, out width))
            {
                var m = slotCtrl.model.size.SetX(width);
                slotCtrl.UpdateSize(m);
            }
        }

        private void OnSlotHeightInput(string value)
        {
            float height = 0;
            if (float.TryParse(value, out height))
            {
                var m = slotCtrl.model.size.SetY(height);
                slotCtrl.UpdateSize(m);
            }
        }

        /// <summary>
        /// Only whole numbers are accepted, so "12.5" is ignored. A value below the slider's
        /// current minimum is raised to it and written back; for example, with a minimum of 150,
        /// typing 100 shows and sets 150. The slider itself is not moved.
        /// </summary>
        private void OnDistanceInput(string value)
        {
            int distance = 0;
            if (int.TryParse(value, out distance))
            {
                if (distance < distanceFromParent.minValue)
                {
                    distance = (int)distanceFromParent.minValue;
                }

                distanceInput.text = distance.ToString();
                slotCtrl.SetDistance(distance);
            }
        }

        /// <summary>
        /// The event argument is the model whose size changed; only the bound trigger's id
        /// refreshes the labels and inputs, which are rounded to whole units. Events for other
        /// triggers are ignored.
        /// </summary>
        private void OnSizeChange(object obj)
        {
            if (obj == null)
            {
                return;
            }

            if ((obj as TriggerModel)?.id == slotCtrl.id)
            {
                slotWidthText.text = slotCtrl.model.size.x.ToString("f0");
                slotHeightText.text = slotCtrl.model.size.y.ToString("f0");
                slotWidthInput.text = slotCtrl.model.size.x.ToString("f0");
                slotHeightInput.text = slotCtrl.model.size.y.ToString("f0");
            }
        }

        /// <summary>
        /// Opens the color picker seeded with the model's current color; the callback applies the
        /// chosen color both to the slot and to this button's swatch.
        /// </summary>
        private void OnColorSettingBtn()
        {
            Color32 color = slotCtrl.GetModel<TriggerModel>().color;
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, color, (colorBackVo) =>
            {
                slotCtrl.SetColor((Color)colorBackVo);
                this.colorSettingBtn.transform.GetComponent<Image>().color = (Color)colorBackVo;
            });
        }

        /// <summary>
        /// The slot receives the slider value truncated to an int, while the text shows it rounded
        /// with no decimals.
        /// </summary>
        private void OnDistanceForParentChanged(float value)
        {
            slotCtrl.SetDistance((int)value);
            distanceInput.text = value.ToString("f0");
        }

        /// <summary>
        /// Only one axis comes from the slider; the other two are read from the model's current
        /// rotation, so the three rotation sliders never overwrite one another's axes.
        /// </summary>
        public void OnSetXRoate(float value)
        {
            angle = slotCtrl.model.rotation.eulerAngles.SetX(value);
            xInput.text = value.ToString("f1");
            slotCtrl.UpdateRotation(Quaternion.Euler(angle));
        }

        public void OnSetYRoate(float value)
        {
            angle = slotCtrl.model.rotation.eulerAngles.SetY(value);
            yInput.text = value.ToString("f1");
            slotCtrl.UpdateRotation(Quaternion.Euler(angle));
        }

        public void OnSetZRoate(float value)
        {
            angle = slotCtrl.model.rotation.eulerAngles.SetZ(value);
            zInput.text = value.ToString("f1");
            slotCtrl.UpdateRotation(Quaternion.Euler(angle));
        }

        /// <summary>
        /// Mirrors the X slider's -90..90 range: 120 becomes 90 and -135 becomes -90, and the field
        /// is rewritten to the clamped value. The slider is not moved.
        /// </summary>
        private void OnInputX(string value)
        {
            float result = 0;
            if (float.TryParse(value, out result))
            {
                if (result > 90)
                {
                    result = 90;
                    xInput.text = "90";
                }

                if (result < -90)
                {
                    result = -90;
                    xInput.text = "-90";
                }
                angle = slotCtrl.model.rotation.eulerAngles.SetX(result);
                slotCtrl.UpdateRotation(Quaternion.Euler(angle));
            }
        }

        /// <summary>
        /// Y and Z are passed through without clamping; unparseable text leaves the rotation
        /// unchanged.
        /// </summary>
        private void OnInputY(string value)
        {
            float result;
            if (!float.TryParse(value, out result))
            {
                return;
            }
            angle = slotCtrl.model.rotation.eulerAngles.SetY(result);
            slotCtrl.UpdateRotation(Quaternion.Euler(angle));
        }

        private void OnInputZ(string value)
        {
            float result;
            if (!float.TryParse(value, out result))
            {
                return;
            }
            angle = slotCtrl.model.rotation.eulerAngles.SetZ(result);
            slotCtrl.UpdateRotation(Quaternion.Euler(angle));
        }

        /// <summary>
        /// Trigger being edited; assigned only by Show, and every handler dereferences it.
        /// </summary>
        private TriggerSlotController slotCtrl;

        public Text slotWidthText;
        public Text slotHeightText;

        public InputField slotWidthInput;
        public InputField slotHeightInput;

        public Button colorSettingBtn;

        /// <summary>
        /// The cast expects a TriggerSlotController; each field is refreshed from its model on
        /// every Show, so reopening the page for another trigger replaces all values.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            slotCtrl = args as TriggerSlotController;
            slotWidthText.text = slotCtrl.model.size.x.ToString("f0");
            slotHeightText.text = slotCtrl.model.size.y.ToString("f0");
            colorSettingBtn.transform.GetComponent<Image>().color = slotCtrl.GetModel<TriggerModel>().color;
            gameObject.SetActive(true);
            xInput.text = slotCtrl.model.rotation.eulerAngles.x.ToString("f0");
            yInput.text = slotCtrl.model.rotation.eulerAngles.y.ToString("f0");
            zInput.text = slotCtrl.model.rotation.eulerAngles.z.ToString("f0");
            slotWidthInput.text = slotCtrl.model.size.x.ToString("f0");
            slotHeightInput.text = slotCtrl.model.size.y.ToString("f0");

            distanceInput.text = (slotCtrl.model as TriggerModel).distance.ToString("f0");
            // The range is reset to 0..10000 before the minimum for this trigger is worked out
            // below.
            distanceFromParent.maxValue = 10000;
            distanceFromParent.minValue = 0;
            TriggerModel model = slotCtrl.GetModel<TriggerModel>();
            float min = 0;
            // The minimum depends on what the trigger is attached to and on its direction; parent
            // types not listed keep 0.
            switch (model.parentType)
            {
                case AttachType.wall:
                case AttachType.mpanel:
                    if (model.direction == SlotDirection.Vertical)
                    {
                        // Scaling by 0.001 and then dividing by 0.001 gives half the width plus
                        // LAYER_OFFSET times 1000; a width of 400 gives 200 plus that offset term.
                        min = (slotCtrl.model.size.x * 0.5f * 0.001f+ ExhibitionHallConst.LAYER_OFFSET) / 0.001f;
                    }
                    else
                    {
                        min = 10;
                    }
                    break;
                // For a vertical floor trigger the containing space's floor height is looked up,
                // but the minimum ends at 0; a horizontal one gets 150.
                case AttachType.floor:
                    if (model.direction == SlotDirection.Vertical)
                    {
                        var info = SpaceManager.Instance.GetSpaceInfoContainsPosition(model.position);
                        min = info == null ? 150 : info.GetModel<SpaceSlotModel>().floorHeight;
                        min = 0;
                    }
                    else
                    {
                        min = 150;
                    }
                    break;
            }
            // The trigger's own distance is set first without the event, so the previous trigger's
            // value is never clamped into this one. A stored distance below the minimum is then
            // raised to it, which fires onValueChanged and writes the distance back to the slot.
            distanceFromParent.SetValueWithoutNotify(model.distance);
            distanceFromParent.minValue = min;
            distanceFromParent.value = model.distance;
        }

        public override void Hide()
        {
            this.gameObject.SetActive(false);
        }

        private void OnDeSelectAll(object data)
        {
            Hide();
        }

        private void OnDestroy()
        {
            NotificationCenter.Instance.RemoveListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);
            NotificationCenter.Instance.RemoveListener(TriggerSlotController.SIZE_CHANGE_EVENT, OnSizeChange);
        }
    }
}
