/*
 * Demo that loads a CSV text asset into the shared LocalizationReader at Start. On C, E or K it
 * switches the language to zh, en or show_key and rewrites one Text with the entry for stdTextKey.
 * The label refreshes only on those keys, not at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.Common.Localization;

namespace Library.Com.QJ.Manager.Localization.Demo {
	public class LocalizationDemo : MonoBehaviour {
		[SerializeField] private TextAsset localizationCSV;
		[SerializeField] private string stdTextKey = "demo_text_1";
		[SerializeField] Text stdText;

		void Start () {
			LocalizationReader.instance.AddTerms (localizationCSV.text);
		}

		void Update () {
			// Change languages 
			if (Input.GetKeyDown (KeyCode.C)) { // Change to Chinese
				LocalizationReader.instance.ChangeLanguage ("zh");
				UpdateLocalization ();

			} else if (Input.GetKeyDown (KeyCode.E)) { // Change to English
				LocalizationReader.instance.ChangeLanguage ("en");
				UpdateLocalization ();

			} else if (Input.GetKeyDown (KeyCode.K)) {
				LocalizationReader.instance.ChangeLanguage ("show_key");
				UpdateLocalization ();
			}
		}

		/// <summary>
		/// Must run after ChangeLanguage so the lookup uses the new language.
		/// </summary>
		private void UpdateLocalization () {
			stdText.text = LocalizationReader.instance.GetLocalizedText (stdTextKey);
		}
	}
}
