/*
 * A lazily created singleton that holds the active language and answers key lookups from a
 * LocalizationCSVReader map. On first use it takes the language saved in PlayerPrefs. When none is
 * saved, it uses the system culture's two-letter code and persists that choice. Lookups pick the
 * ch, en or debugKey field of the matching entry. AddTerms feeds CSV into the map without waiting,
 * so new terms appear only as that parsing proceeds.
 */
using System.Globalization;
using UnityEngine;


namespace FENVALIX.Common.Localization
{
    public class LocalizationReader
    {


        private static LocalizationReader _instance;
        private LocalizationCSVReader localization;

        public const string CHINESE = "zh";
        public const string ENGLISH = "en";
        public const string SHOW_KEY = "show_key";
        private const string UNSUPPORTED = "unsupported";
        private const string LANGUAGE = "language";
        public static LocalizationReader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalizationReader();
                }

                return _instance;
            }
        }
        private string cLanguage = "";
        LocalizationReader()
        {
            localization = new LocalizationCSVReader();
            // GetString without a default yields an empty string for a missing key, and that is
            // what selects the culture fallback below.
            cLanguage = PlayerPrefs.GetString(LANGUAGE);
            if (cLanguage == "")
            {
                cLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                switch (cLanguage)
                {
                    case CHINESE:
                    case ENGLISH:
                    case SHOW_KEY:
                        PlayerPrefs.SetString(LANGUAGE, cLanguage);
                        break;
                    // An unmatched culture such as "fr" stays in cLanguage for this session while
                    // "unsupported" is saved. The next launch therefore reads "unsupported" and
                    // skips culture detection.
                    default:
                        PlayerPrefs.SetString(LANGUAGE, UNSUPPORTED);
                        break;
                }
            }
        }

        public string GetCurrentLanguage()
        {
            return cLanguage;
        }

        public void ChangeLanguage(string language)
        {
            // cLanguage takes the argument as given, even when it is not a supported code; only
            // the saved value is normalised.
            cLanguage = language;
            switch (cLanguage)
            {
                case ENGLISH:
                    PlayerPrefs.SetString(LANGUAGE, ENGLISH);
                    break;
                case CHINESE:
                    PlayerPrefs.SetString(LANGUAGE, CHINESE);
                    break;
                case SHOW_KEY:
                    PlayerPrefs.SetString(LANGUAGE, SHOW_KEY);
                    break;
                default:
                    PlayerPrefs.SetString(LANGUAGE, UNSUPPORTED);
                    break;
            }
        }

        public string GetLocalizedText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return "";
            }
            // This fallback is returned for an unknown key, or for a language that matches no case
            // below. It is "XXX" in debug builds and empty in release builds.
            string value = Debug.isDebugBuild ? "XXX" : "";
            if (localization.maps.ContainsKey(key))
            {
                switch (cLanguage)
                {
                    case CHINESE:
                        value = localization.maps[key].ch;
                        break;
                    case ENGLISH:
                        value = localization.maps[key].en;
                        break;
                    case SHOW_KEY:
                        value = localization.maps[key].debugKey;
                        break;
                }
            }
            else
            {
                // In debug builds with show_key active, a missing key is echoed back so that
                // untranslated keys stay visible.
                if (Debug.isDebugBuild && cLanguage == SHOW_KEY)
                {

                    value = key;
                }
            }
            return value;
        }

        public void AddTerms(string csvContent)
        {
            // The returned Task is not awaited, so this method returns before all rows are added.
            localization?.AddTermsAsync(csvContent);
        }
    }
}
