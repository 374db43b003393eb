/*
 * Base for pages that are opened with Show(arguments, result callback) and closed with Hide;
 * UnLoadData calls Hide by default, and the pause and resume hooks are empty unless overridden.
 */
using System;
using UnityEngine;

namespace _Test.SyraTro
{
    /// <summary>
    /// 页面基类
    /// </summary>
    public abstract class BasePage : MonoBehaviour
    {
        public bool isPause = true;

        public abstract void Show(object args, Action<object> action);

        public abstract void Hide();

        public virtual void UnLoadData()
        {
            Hide();
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnResume()
        {
        }
    }
}
