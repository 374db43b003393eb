/*
 * Update check page. Show asks the server for its version and compares it with the application's
 * own; when the app is not older, the callback gets false and the page stays hidden. Otherwise the
 * page shows the release notes, with the close button hidden for a forced update. Upgrade opens
 * the update URL, and close reports false and hides.
 */
using Newtonsoft.Json;
using FENVALIX;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VersionComparePage : BasePage
    {
        public static string PageName = "VersionComparePage";
        public Button upgradeBtn;
        public Button closeBtn;
        public Text content;
        private Action<object> action;
        private ServerVersionBackVO versionData;
        private void Start()
        {
            upgradeBtn.onClick.AddListener(OnUpgradeBtnClick);
            closeBtn.onClick.AddListener(OnCloseBtnClick);
        }

        private void OnUpgradeBtnClick()
        {
            if (versionData == null)
            {
                return;
            }

            Debug.Log("openUrl:" + versionData.updateUrl);

            Application.OpenURL(versionData.updateUrl);
        }

        private void OnCloseBtnClick()
        {
            action?.Invoke(false);
            Hide();
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The page stays inactive until the server reply arrives.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            this.action = action;

            NetApiFactory.GetFactor<ServerVersionNetApi>().GetServerVersion((versionBackVO) =>
            {

                versionData = versionBackVO;

                // System.Version compares each part as a number, so a local 1.2.0 is older than a
                // server 1.10.0 and the page opens; a string that is not a valid version makes the
                // constructor throw.
                var serverVersion = new Version(versionBackVO.version);
                var localVersion = new Version(Application.version);
                if (localVersion >= serverVersion)
                {
                    this.action?.Invoke(false);
                    Hide();
                    return;
                }

                gameObject.SetActive(true);
                closeBtn.gameObject.SetActive(true);
                // With isForceUpdate equal to 1 the close button stays hidden, so the page cannot
                // be dismissed from here.
                if (versionData.isForceUpdate == 1)//强制跟新
                {
                    closeBtn.gameObject.SetActive(false);
                }

                content.text = versionData.content;

            });
        }
    }
}
