/*
 * Opens UI pages by name. The first request for a name loads a BasePage prefab from Resources,
 * instantiates it under the platform's canvas and caches it in PageDic. Later requests reuse that
 * cached instance. Each load moves the page to the last sibling so it draws on top, calls Show
 * with the arguments and callback, and clears isPause. Unloading only hides a page; instances stay
 * cached.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace _Test.SyraTro
{
    public class PageManager
    {

        private static PageManager instance;
        public static PageManager Instance {
            get {
                if (instance == null) {
                    instance = new PageManager();
                }
                return instance;
            }
        }

        private Transform _parent;
        /// <summary>
        /// The canvas is found once by name, Canvas_Mobile on mobile and Canvas elsewhere, then
        /// cached. If it is missing, Find returns null and reading .transform throws.
        /// </summary>
        private Transform parent {
            get {
                if (_parent == null) {
                    if (ExhibitionHallTool.IsMobilePlat)
                    {
                        _parent = GameObject.Find("Canvas_Mobile").transform;
                    }
                    else
                    {
                        _parent = GameObject.Find("Canvas").transform;
                    }
                }
                return _parent;
            }
        }

        public Dictionary<string, BasePage> PageDic = new Dictionary<string, BasePage>();

        /// <summary>
        /// Returns without showing anything for an empty name or a missing prefab; a missing prefab
        /// is logged.
        /// </summary>
        public void LoadPage(string pageName, object args = null, Action<object> _action = null)
        {
            if (string.IsNullOrEmpty(pageName)) return;
            BasePage result = null;
            if (!PageDic.TryGetValue(pageName, out result)) {
                BasePage obj = Resources.Load<BasePage>(pageName);
                if (obj == null)
                {
                    Debug.LogError("can't find " + pageName);
                    return;
                }
                result = GameObject.Instantiate<BasePage>(obj,parent);
                result.transform.SetAsLastSibling();
                PageDic.Add(pageName, result);
            }
            result.transform.SetAsLastSibling();
            result.Show(args, _action);
            result.isPause = false;
        }

        /// <summary>
        /// Same flow as LoadPage, but it returns the page cast with as. The result is null for an
        /// empty name, a missing prefab, or a page that is not a T.
        /// </summary>
        public T LoadPage<T>(string pageName, object args = null, Action<object> _action = null) where T : BasePage
        {
            if (string.IsNullOrEmpty(pageName)) return null;
            BasePage result = null;
            if (!PageDic.TryGetValue(pageName, out result))
            {
                BasePage obj = Resources.Load<BasePage>(pageName);
                if (obj == null)
                {
                    Debug.LogError("can't find " + pageName);
                    return null;
                }
                result = GameObject.Instantiate<BasePage>(obj, parent);
                result.transform.SetAsLastSibling();
                PageDic.Add(pageName, result);
            }
            result.transform.SetAsLastSibling();
            result.Show(args, _action);
            result.isPause = false;
            return result as T;
        }

        public void UnLoadPage(string pageName)
        {
            if (string.IsNullOrEmpty(pageName)) return;
            if (PageDic.ContainsKey(pageName)) {
                // The page is only hidden; it stays in PageDic, so the next LoadPage reuses it.
                PageDic[pageName].Hide();
            }
            // Runs on every call, even for names that were never loaded.
            Resources.UnloadUnusedAssets();

        }

        /// <summary>
        /// Returns null when the page was never loaded or is not a T.
        /// </summary>
        public T GetPage<T>(string pageName) where T : BasePage
        { 
            if (PageDic.ContainsKey(pageName))
                return PageDic[pageName] as T;

            return null;
        }

        public void UnLoadAllPageData()
        {
            foreach (var kvp in PageDic)
            {
                // Calls UnLoadData on every cached page. The pages stay cached and are not hidden.
                kvp.Value.UnLoadData();
            }
        }
    }
}
