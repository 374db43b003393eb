/*
 * One pooled row in AudioBackPage's list. Init binds the clip data and the owning page and joins
 * the page's toggle group, so only one row is on at a time. Toggle changes are reported to
 * page.OnSelect, and UnLoad clears the row and returns it to the pool.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class UIAudioItem : MonoBehaviour
    {
        public static string PrefabName = "Items/UIAudioItem";
        public Text nameText;
        public AudioBackVO audioBackVO;
        public Toggle toggle;
        private AudioBackPage page; //对话框

        // Start is called before the first frame update
        void Start()
        {
            toggle.onValueChanged.AddListener(OnSelect);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="_audioData"></param>
        /// <param name="_page"></param>
        public void Init(AudioBackVO _audioData, AudioBackPage _page)
        {
            audioBackVO = _audioData;
            nameText.text = audioBackVO.name;
            page = _page;
            toggle.group = page.group;
        }

        private void OnSelect(bool selected)
        {
            // Runs when the toggle turns on or off, so the page records whichever row changed
            // last.
            page.OnSelect(this);
        }

        public void UnLoad()
        {
            toggle.isOn = false;
            nameText.text = string.Empty;
            audioBackVO = null;
            page = null;
            // UnLoad clears the row's data and page link before handing its object back to
            // PoolManager for reuse.
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
        }
    }
}
