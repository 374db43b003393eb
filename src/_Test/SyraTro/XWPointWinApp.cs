/*
 * Mobile panel for a tour point that shows only its note. Close and return both unload the whole
 * TopUITipPage, and return first restores the camera saved before the point move.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class XWPointWinApp : MonoBehaviour
    {
        public Text infoText;
        public Button closeBtn;
        public Button returnBtn;

        void Start()
        {
            // Listeners are added in Start, so the buttons respond only once the object has been
            // active.
            closeBtn.onClick.AddListener(OnCloseBtnClick);
            returnBtn.onClick.AddListener(OnReturnBtnClick);
        }

        void OnCloseBtnClick()
        {
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
        }

        void OnReturnBtnClick()
        {
            GameManager.Instance.SwitchJoyCameraState(true);
            GameManager.Instance.LoadCameraTransInfo();
            //退出巡展模式
            GameManager.Instance.SwitchCameraStates(true);

            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);
        }

        public void TipXWPointInfo(XWPointModel _xwPointModel)
        {
            infoText.text = _xwPointModel.note;
        }
    }
}
