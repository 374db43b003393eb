/*
 * Localizable text component that caches the TextMeshProUGUI on the same object in Awake and
 * applies font size, style, colour and alignment directly to it. Localisation itself is handed to
 * the visitor.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizableTMP : MonoBehaviour, ILocalizableElement, IHasStylableFont
{
    /// <summary>
    /// 本地化组件要接受数据的对象
    /// </summary>
    public TextMeshProUGUI label;

    /// <summary>
    /// 本地化键值
    /// </summary>
    public string localizationKey;

    private void Awake()
    {
        // Overwrites any label assigned in the Inspector; setters called before Awake act on that
        // earlier value.
        label = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// 实现本地化接口
    /// </summary>
    public void AcceptLocalization(ILocalizationVisitor visitor)
    {
        visitor.LocaliseElement(this);
    }

	public void SetFontSize(int size)
	{
		label.fontSize = size;
	}

	public void SetFontStyle(FontStyles style)
	{
		label.fontStyle = style;
	}

	public void SetFontColor(Color color)
	{
		label.color = color;
	}

	public void SetFontAlignment(TextAlignmentOptions alignment)
	{
		label.alignment = alignment;
	}
}
