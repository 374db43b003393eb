// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, ScrollRect, InputField, Dropdown): values and events as the engine sets and fires them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        /// <summary>Interactable, and no CanvasGroup above forbids it.</summary>
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, false); }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>A press selects the control, as the engine does.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Selects on every interactable left press. Unity skips the selection when the
            // control's navigation mode is None, which this stub cannot set.
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    /// <summary>
    /// Unity's Button also presses on a submit event, while this one reacts only to a left click.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        /// <summary>The engine's rule: nothing happens without a change; in a group, turning on turns the others off, and the last one stays on unless the group allows switching off.</summary>
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        /// <summary>The active, enabled toggles that name this group (those the engine has registered).</summary>
        IEnumerable<Toggle> Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // There is no check that the toggle belongs to the group, where Unity throws an
            // ArgumentException. The others come from a scene search, not from Unity's
            // registration list.
            foreach (var t in Toggles().ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in Toggles().ToArray())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            m_AllowSwitchOff = old;
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Changing a bound clamps the value again (firing onValueChanged if it moves), as the engine does.</summary>
        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }

        public float value { get { return m_Value; } set { Set(value); } }

        public void SetValueWithoutNotify(float input) { Set(input, false); }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) onValueChanged.Invoke(newValue);
        }

        /// <summary>Sets the value from where the pointer lies along the slider's width (left to right).</summary>
        void UpdateDrag(PointerEventData eventData)
        {
            // Uses the slider's own rect, left to right. Unity uses the handle or fill area's
            // rect, follows the slider's direction and keeps the offset from a grabbed handle.
            var rt = transform as RectTransform;
            if (rt == null || rt.rect.width <= 0) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, null, out var local)) return;
            value = Mathf.Lerp(minValue, maxValue, Mathf.InverseLerp(rt.rect.xMin, rt.rect.xMax, local.x));
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return;
            base.OnPointerDown(eventData);
            UpdateDrag(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return;
            UpdateDrag(eventData);
        }
    }

    /// <summary>
    /// Only clamps value and size to 0..1. Unity's Scrollbar also has onValueChanged, steps and
    /// dragging.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }

        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform viewRect { get { return transform as RectTransform; } }

        /// <summary>Where the content lies in its scroll range on each axis (0..1), from the content's and the view's rects.</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                var n = Vector2.zero;
                if (content == null || viewRect == null) return n;
                var view = viewRect.rect;
                Vector2 cMin = viewRect.InverseTransformPoint(content.TransformPoint(content.rect.min));
                Vector2 cMax = viewRect.InverseTransformPoint(content.TransformPoint(content.rect.max));
                for (int axis = 0; axis < 2; axis++)
                {
                    float hidden = (cMax[axis] - cMin[axis]) - view.size[axis];
                    n[axis] = hidden <= 0 ? (view.min[axis] > cMin[axis] + 0.001f ? 1 : 0) : (view.min[axis] - cMin[axis]) / hidden;
                }
                return n;
            }
        }

        void Move(Vector2 delta)
        {
            // Moves the content by the raw delta with no bounds and fires at once. Unity clamps or
            // springs back by movement type, adds inertia, updates its scrollbars and reports
            // changes in LateUpdate.
            if (content == null) return;
            if (!horizontal) delta.x = 0;
            if (!vertical) delta.y = 0;
            if (delta == Vector2.zero) return;
            content.anchoredPosition += delta;
            onValueChanged.Invoke(normalizedPosition);
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive()) Move(eventData.delta);
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public ContentType contentType;
        public Graphic placeholder;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// Set as soon as the field is selected. In Unity it turns true only on the LateUpdate
        /// after selection.
        /// </summary>
        public bool isFocused { get; private set; }

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        void SetText(string value, bool sendCallback)
        {
            // Keeps any text except null. Unity also strips null characters, drops line breaks and
            // tabs on single-line fields, applies the character limit and filters characters by
            // the content type's validation.
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        /// <summary>Selecting the field starts an edit; losing the selection ends it and onEndEdit gets the text.</summary>
        public override void OnSelect(BaseEventData eventData) { isFocused = IsActive() && IsInteractable(); }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public RectTransform template;
        public Text captionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        /// <summary>The engine's rule: no change or no options, nothing happens; else clamp, show, notify.</summary>
        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        void RefreshShownValue()
        {
            var data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (captionText != null) captionText.text = data?.text ?? "";
        }

        /// <summary>
        /// Takes only an OptionData list. Unity also has overloads for lists of strings and of
        /// sprites.
        /// </summary>
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }

        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>The engine opens the option list here; options are chosen by setting value.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}
