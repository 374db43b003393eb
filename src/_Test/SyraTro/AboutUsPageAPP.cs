/*
 * Shows an "about" page with two alternative panels that buttons switch between, an about-us panel
 * and a second info panel. Each Show resets the page to the about-us panel and writes the app
 * version into both version labels before activating it.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using System;

namespace _Test.SyraTro
{
    public class AboutUsPageAPP : BasePage
    {
        public static string PrefabName = "AboutUsPageAPP";

        public Button returnUsBtn;
        public Button returnBtn;
        public Button displayBrateRelBtn;

        public GameObject aboutUsObj;
        public GameObject aboutJBObj;
        public Text versionText1;
        public Text versionText2;
        void Awake()
        {
            returnUsBtn.onClick.AddListener(ChangeWinShow);
            returnBtn.onClick.AddListener(Hide);
            displayBrateRelBtn.onClick.AddListener(DisplayBrateRelInfo);
        }

        void DisplayBrateRelInfo()
        {
            aboutUsObj.SetActive(false);
            aboutJBObj.SetActive(true);
        }

        void ChangeWinShow()
        {
            aboutUsObj.SetActive(true);
            aboutJBObj.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            ChangeWinShow();
            // Both labels receive the same string, the Chinese version label followed by the app
            // version, so either panel shows it.
            versionText1.text = versionText2.text = "版本号：" + Application.version;
            gameObject.SetActive(true);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
    }

}
