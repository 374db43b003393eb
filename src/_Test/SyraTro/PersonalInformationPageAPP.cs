/*
 * Hosts two windows for personal information, one showing it and one editing it, and keeps one of
 * them visible: Show opens the display window, and ShowWin(true) switches to the edit window.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class PersonalInformationPageAPP : BasePage
    {
        public const string PrefabName = "PersonalInformationPageAPP";
        public SetPersonInfoWinAPP setPersonInfoWin;
        public ShowPersonInfoWinAPP showPersonInfoWin;
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            showPersonInfoWin.ShowWin(true);
            setPersonInfoWin.ShowWin(false);
        }


        public void ShowWin(bool bShow)
        {
            showPersonInfoWin.ShowWin(!bShow);
            setPersonInfoWin.ShowWin(bShow);
        }
    }
}
