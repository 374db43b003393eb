/*
 * Pooled list entry for one site model in VfileListPage. Awake caches its toggle, image and label.
 * Init binds the model, joins the page's toggle group and starts loading a thumbnail. Turning the
 * toggle on reports the model to the page, and UnLoad clears the entry and returns it to the pool.
 */
using System;
using System.IO;
using FENVALIX;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using FENVALIX.SELVELIA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VfileItem : MonoBehaviour
    {
        private SiteModelBackVO vfile;

        private Toggle toggle;
        private Image img;
        private Text nameText;

        private VfileListPage vfilePage;
        private void Awake()
        {
            toggle = GetComponent<Toggle>();
            img = GetComponentInChildren<Image>();
            nameText = toggle.GetComponentInChildren<Text>();
            toggle.onValueChanged.AddListener(OnSelect);
            this.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Only the change to on is forwarded; turning off, including from UnLoad or the toggle
        /// group, is ignored.
        /// </summary>
        private void OnSelect(bool arg0)
        {
            if (arg0)
            {
                vfilePage.OnSelect(vfile);
            }

        }

        /// <summary>
        /// Joining the page's toggle group lets only one entry be on at a time.
        /// </summary>
        public void Init(SiteModelBackVO _vfile, VfileListPage _page)
        {
            vfilePage = _page;
            vfile = _vfile;
            nameText.text = _vfile.modelCode.ToString();
            toggle.group = _page.group;

            // Only the scheme and host are kept from the model's asset URL, and the thumbnail path
            // is appended to them.
            var modelUri = new Uri(UrlHelper.GetModelUrl(Path.GetFileName(_vfile.assetUrl)));
            var path = modelUri.Scheme + "://" + modelUri.Host + _vfile.modelTbnailUrl;
            Debug.Log(path);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The img null check guards against the download finishing after the item has been
            // destroyed, and the vfile check against a late reply for an earlier Init of this
            // pooled item.
            QJDownloader.LoadRawAsset<Texture2D>(path, (texture) =>
            {
                if (img != null && vfile == _vfile)
                {
                    img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                }
            });
            this.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Setting isOn to false fires OnSelect with false, which is ignored, before the object
        /// goes back to the pool.
        /// </summary>
        public void UnLoad()
        {
            toggle.isOn = false;
            toggle.SetIsOnWithoutNotify(false);
            nameText.text = string.Empty;
            PoolManager.Instance.UnLoadItem(gameObject, true);
        }
    }
}
