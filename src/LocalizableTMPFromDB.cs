/*
 * Text component that is itself the TextMeshPro label, so the styling setters write its own
 * properties. It also carries an untyped data object for the visitor.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 实现传入键值读取TMPro文本组件
/// </summary>
public class LocalizableTMPFromDB : TextMeshProUGUI, ILocalizableElement, IHasStylableFont
{
	public object dbLocalizatiobData;

	/// <summary>
	/// 实现本地化接口
	/// </summary>
	public void AcceptLocalization(ILocalizationVisitor visitor)
	{
		// A null visitor is ignored rather than throwing.
		if (visitor != null)
		{
			visitor.LocaliseElement(this);
		}
	}

	#region font styler functions

	public void SetFontSize(int size)
	{
		fontSize = size;
	}

	public void SetFontStyle(FontStyles style)
	{
		fontStyle = style;
	}

	public void SetFontColor(Color color)
	{
		this.color = color;
	}

	public void SetFontAlignment(TextAlignmentOptions alignment)
	{
		this.alignment = alignment;
	}

	#endregion
}
