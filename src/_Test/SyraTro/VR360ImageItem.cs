/*
 * Shows one panorama as a toggle thumbnail in a pooled list. Awake finds the child image, label,
 * progress text and progress bar and switches the toggle off. Init stores the record and parent
 * page, starts the download and sets the name, and loadVersion tags each request so replies for an
 * older Init or after UnLoad are dropped. Clicks go to the parent page, which selects through
 * Select and UnSelect without raising the toggle's events. UnLoad bumps the version, returns the
 * object to the pool and destroys the shown texture.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class VR360ImageItem : MonoBehaviour, IPointerClickHandler
    {
        public static string PrefabName = "Items/VR360ImageItem";

        PanoramaBackVO data;
        RawImage img;
        Image checkMark;
        Text processText;
        Image processImg;
        Text nameText;
        VRImageBackPage parentPage;

        float maxSize = 200;
        Toggle toggle;
        int loadVersion;
        public PanoramaBackVO Data
        {
            get
            {
                return data;
            }
        }

        private void Awake()
        {
            img = transform.Find("Background").GetComponent<RawImage>();
            nameText = transform.Find("Label").GetComponent<Text>();
            processText = transform.Find("processText").GetComponent<Text>();
            processImg = transform.Find("processImg").GetComponent<Image>();
            toggle = transform.GetComponent<Toggle>();
            toggle.isOn = false;
        }

        public void Init(VRImageBackPage parentPage, PanoramaBackVO data)
        {
            this.data = data;
            this.parentPage = parentPage;
            string url = ExhibitionHallConst.RESOURCES_URL + data.url;
            // E.g. Init sets version 3 and a later UnLoad makes loadVersion 4, so the reply tagged
            // 3 is dropped.
            int version = ++loadVersion;
            QJDownloader.LoadRawAsset<Texture2D>(url, texture =>
            {
                // A late reply for an earlier Init is dropped. Its texture is not destroyed here,
                // because a current request for the same url joins the same download and gets the
                // same texture.
                if (version != loadVersion)
                {
                    return;
                }
                img.texture = texture;
                img.rectTransform.sizeDelta = Utils.GetAdaptSize(maxSize, maxSize, texture.width, texture.height);
            }, null, process=> {
                if (version != loadVersion) return;
                processText.text = process.ToString();
                // fillAmount is 1 minus progress, so the bar empties as loading goes on; progress
                // 0.25 gives 0.75.
                processImg.fillAmount = 1 - process;
            });
            transform.localScale = Vector3.one;
            nameText.text = data.name;
        }

        public void UnSelect()
        {
            toggle.SetIsOnWithoutNotify(false);
        }

        public void Select()
        {
            toggle.SetIsOnWithoutNotify(true);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            parentPage.OnItemSelect(this);
        }

        public void UnLoad()
        {
            loadVersion++;
            MonoSingleton<PoolManager>.Instance.UnLoadItem(this.gameObject);
            GameObject.Destroy(img.texture);
            img.texture = null;
        }
    }
}
