using UnityEngine;
using Library.Com.QJ.Manager.UI.Components;

//For image instances, this component could be applied to
//These instances may have difference pictures for localization
public class QJStyleLocalizeableImageComponent : QJStyleComponent, IHasLocalizableElement {

	[Header("QJStyleLocalizeableImageComponent")]
	[SerializeField]
	private LocalizableImage assignableImage;

	/// <summary>
	/// Keeps each language's picture at its own proportions inside the image rect.
	/// </summary>
	void Start() {
		assignableImage.preserveAspect = true;
	}

	public void SetLocalizationKey(string key) {
		assignableImage.localizationKey = key;
	}

	public ILocalizableElement GetLocalizableElement() {
		return assignableImage;
	}
}
