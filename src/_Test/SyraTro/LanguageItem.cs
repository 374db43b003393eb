/*
 * A pooled entry in a language list. Init fills the label and stores the language and the toggle.
 * A click stores the language code in GameManager, asks ExhibitionHallHelper to synchronize the
 * server information and switches the toggle off. ChangeTextColor highlights the entry whose code
 * equals the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class LanguageItem : MonoBehaviour
    {
        public static string ItemName = "Items/LanguageAPPItem";
        private Button btn;
        public Text nameText;

        [HideInInspector]
        public string code;
        public ChildTextColorChange childTextColorChange;
        LanguageBackVO languageBackVO;

        Toggle to;

        RectTransform rectTransform;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            btn = GetComponent<Button>();
            btn.onClick.AddListener(OnSelectLanguage);
            // Replaces any inspector value with the ChildTextColorChange component on this same
            // object.
            childTextColorChange = GetComponent<ChildTextColorChange>();
        }

        public void Unload()
        {
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
            // The highlight is cleared so a reused instance doesn't start highlighted.
            childTextColorChange.HideChangeCol();
            languageBackVO = null;
            nameText.text = "";
        }

        private void OnSelectLanguage()
        {
            // The new code is stored before the sync call is made.
            GameManager.Instance.lan = languageBackVO.code;
            // 调换语言时需要修改服务区传来的数据
            Singleton<ExhibitionHallHelper>.Instance.SynchronizeServerInfo(null);

            to.isOn = false;
        }

        public void Init(Toggle _to, LanguageBackVO languageBackVO)
        {
            nameText.text = languageBackVO.name;
            code = languageBackVO.code;
            this.languageBackVO = languageBackVO;
            to = _to;
            rectTransform.localScale = Vector3.one;
        }

        public void ChangeTextColor(string codeStr)
        {
            // The match is by plain string equality on the code.
            if (codeStr == GameManager.Instance.lan)
            {
                childTextColorChange.ShowCahngeCol();
            }
            else
            {
                childTextColorChange.HideChangeCol();
            }
        }
    }
}
