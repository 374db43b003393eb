/*
 * Swaps a localized image when the style component paints idle or selected. Keys and the visitor
 * are set through the setters beforehand; each paint call runs the base painting first, then
 * assigns its key to the image and has the image accept the visitor.
 */
using UnityEngine;
using Library.Com.QJ.Manager.UI.Components;

public class QJStyleLocalizableSwitchComponent : QJStyleComponent {

	[Header("QJStyleLocalizableSwitchComponent")]
	[SerializeField]
	private LocalizableImage switchImage;
	private string m_idleLocalizationKey;
	private string m_selectedLocalizationKey;
	private ILocalizationVisitor m_localizationVisitor;

	void Start() {
		switchImage.preserveAspect = true;
	}

	public void SetIdleKey(string localizationKey) {
		m_idleLocalizationKey = localizationKey;
	}

	public void SetSelectedKey(string localizationKey) {
		m_selectedLocalizationKey = localizationKey;
	}

	public void SetLocalizationVisitor(ILocalizationVisitor visitor) {
		m_localizationVisitor = visitor;
	}

	public override void PaintIdle() {
		base.PaintIdle();
		// A null or empty key leaves the image as the previous paint set it.
		if(!string.IsNullOrEmpty(m_idleLocalizationKey)) {
			switchImage.localizationKey = m_idleLocalizationKey;
			switchImage.AcceptLocalization(m_localizationVisitor);
		}
	}

	public override void PaintSelected() {
		base.PaintSelected();
		if(!string.IsNullOrEmpty(m_selectedLocalizationKey)) {
			switchImage.localizationKey = m_selectedLocalizationKey;
			switchImage.AcceptLocalization(m_localizationVisitor);
		}
	}
	
}
