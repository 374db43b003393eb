/*
 * A page that only shows and hides itself: Show activates it, and the close button, wired in
 * Start, calls Hide to deactivate it.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ReleasePageAPP : BasePage
    {
        public const string PageName = "ReleasePageAPP";
        public Button closeBtn;
        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
        }

        void Start()
        {
            closeBtn.onClick.AddListener(Hide);
        }
        public override void Hide()
        {
            gameObject.SetActive(false);
        }
        void Update()
        {

        }
    }
}
