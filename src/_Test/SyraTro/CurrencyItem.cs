/*
 * A pooled entry in a currency list. Init fills the label and stores the currency and the dropdown
 * toggle. A click makes that currency GameManager's current one and switches the toggle off.
 * ChangeTextColor highlights the label when the given code equals the current currency code.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro {
    public class CurrencyItem : MonoBehaviour {

        Button btn;
        public Text nameText;

        [HideInInspector]
        public string code;
        CurrencyBackVO currencyBackVO;

        public ChildTextColorChange childTextColorChange;

        Toggle to;

        RectTransform rectTransform;

        void Awake() {
            // The listener is added in Awake, so a pooled instance reused through Init does not
            // register it twice.
            btn = GetComponent<Button>();
            btn.onClick.AddListener(OnSelectCurrecy);
            rectTransform = GetComponent<RectTransform>();
        }

        public void Unload() {
            // The item goes back to the pool first, then its data and label are cleared.
            MonoSingleton<PoolManager>.Instance.UnLoadItem(gameObject, true);
            currencyBackVO = null;
            nameText.text = "";
        }

        private void OnSelectCurrecy() {
            GameManager.Instance.currency = currencyBackVO;
            to.isOn = false;
        }

        public void Init(Toggle _to, CurrencyBackVO currencyBackVO) {
            nameText.text = currencyBackVO.name;
            this.currencyBackVO = currencyBackVO;
            code = currencyBackVO.code;
            to = _to;
            rectTransform.localScale = Vector3.one;
        }
        public void ChangeTextColor(string codeStr) {
            // The match is by plain string equality on the code.
            if(codeStr == GameManager.Instance.currency.code) {
                childTextColorChange.ShowCahngeCol();
            } else {
                childTextColorChange.HideChangeCol();
            }
        }
    }
}
