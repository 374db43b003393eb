using TMPro;
using UnityEngine;
using Library.Com.QJ.Manager.UI.Components;

//This component could be applied to TMP instances that
//needed to be exclusively styled from Font Source Configuration
//and TMP instances that may have difference messages for localization
public class QJStyleLocalizeableTMPComponent : QJStyleComponent, IHasLocalizableElement, IHasStylableFont {

	[Header("QJStyleLocalizeableTMPComponent")]
	[SerializeField]
	private LocalizableTMP assignableTMP;

	/// <summary>
	/// Only stores the key; the text changes once the element returned below is localized.
	/// </summary>
	public void SetLocalizationKey(string key) {
		assignableTMP.localizationKey = key;
	}

	public ILocalizableElement GetLocalizableElement() {
		return assignableTMP;
	}
	
	public void SetFontSize(int size) {
		assignableTMP.SetFontSize(size);
	}

	public void SetFontStyle(FontStyles style) {
		assignableTMP.SetFontStyle(style);
	}

	public void SetFontColor(Color color) {
		assignableTMP.SetFontColor(color);
	}

	public void SetFontAlignment(TextAlignmentOptions alignment) {
		assignableTMP.SetFontAlignment(alignment);
	}
}
