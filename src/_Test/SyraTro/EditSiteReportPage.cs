/*
 * Page whose Show and Hide only switch its GameObject on and off; Show ignores its args and
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class EditSiteReportPage : BasePage
    {
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }
    }
}
