// Stand-in for TextMesh Pro (TMPro): text components, the input field, the dropdown, font assets and the style/alignment enums (engine values).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public enum _HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }
    public enum _VerticalAlignmentOptions { Top = 0x100, Middle = 0x200, Bottom = 0x400, Baseline = 0x800, Geometry = 0x1000, Capline = 0x2000 }

    public enum TextAlignmentOptions
    {
        TopLeft = 0x101, Top = 0x102, TopRight = 0x104,
        Left = 0x201, Center = 0x202, Right = 0x204,
        BottomLeft = 0x401, Bottom = 0x402, BottomRight = 0x404
    }

    /// <summary>
    /// Empty here, while the real TMP_FontAsset holds the glyph and atlas data that text is drawn
    /// from.
    /// </summary>
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public TMP_FontAsset font;
        public float fontSize = 36;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;

        /// <summary>
        /// Setting text only stores the string in this stub, whereas TextMesh Pro also marks the
        /// text for layout and mesh rebuild.
        /// </summary>
        public virtual string text { get { return m_text; } set { m_text = value; } }
        public void SetText(string sourceText) { text = sourceText; }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public class TextSelectionEvent : UnityEvent<string, int, int> { }

        [SerializeField] string m_Text = "";
        public TMP_Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public TextSelectionEvent onTextSelection = new TextSelectionEvent();
        public bool isFocused { get; private set; }

        TMP_FontAsset m_FontAsset;
        /// <summary>The font of the field's text component.</summary>
        public TMP_FontAsset fontAsset
        {
            get { return m_FontAsset; }
            set { m_FontAsset = value; if (textComponent != null) textComponent.font = value; }
        }

        /// <summary>Setting the text fires onValueChanged when it changes and shows it in the text component.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(m_Text);
            }
        }

        public override void OnSelect(BaseEventData eventData) { isFocused = IsActive() && IsInteractable(); }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public RectTransform template;
        public TMP_Text captionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        GameObject m_Dropdown, m_Blocker;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
        }

        /// <summary>Opens the list: a copy of the template beside it, and a blocker under the root canvas that closes it when clicked.</summary>
        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || template == null) return;
            var rootCanvas = GetComponentInParent<Canvas>();
            foreach (var c in GetComponentsInParent<Canvas>()) rootCanvas = c;
            // The list is a bare copy of the template, whereas TMP_Dropdown also fills it with one
            // item per option.
            m_Dropdown = CreateDropdownList(template.gameObject);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            m_Dropdown.transform.SetParent(template.parent, false);
            if (rootCanvas != null) m_Blocker = CreateBlocker(rootCanvas);
        }

        public void Hide()
        {
            // Both go at once here, whereas TMP_Dropdown fades the list out before destroying it.
            if (m_Dropdown != null) Destroy(m_Dropdown);
            if (m_Blocker != null) Destroy(m_Blocker);
            m_Dropdown = m_Blocker = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template) { return Instantiate(template); }

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            // This blocker gets no Canvas or GraphicRaycaster of its own, unlike TMP_Dropdown's,
            // which sorts above the other UI.
            var blocker = new GameObject("Blocker");
            blocker.transform.SetParent(rootCanvas.transform, false);
            blocker.AddComponent<Image>().color = Color.clear;
            blocker.AddComponent<Button>().onClick.AddListener(Hide);
            return blocker;
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
    }
}
