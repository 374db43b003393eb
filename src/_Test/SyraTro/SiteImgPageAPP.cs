/*
 * Page registered under PageName whose Show, Hide and UnLoadData all do nothing; this override
 * also stops the base UnLoadData from calling Hide.
 */
using System;
using UnityEngine;

namespace _Test.SyraTro
{
    public class SiteImgPageAPP : BasePage
    {

        public static string PageName = "SiteImgPageAPP";//设置页面名字


        public override void Hide()
        {
        }

        public override void Show(object args, Action<object> action)
        {
        }

        public override void UnLoadData()
        {
        }
    }
}
