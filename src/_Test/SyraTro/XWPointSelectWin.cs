/*
 * Panel used by an XWPointEditPage that lists the XWPointModel points from PointManager in a
 * dropdown sorted by their sort value, shows how many there are and moves the camera to a chosen
 * point. Init must run first because every handler reads parentPage. Moving to a point turns the
 * multiple-ceiling mode on and, once the move ends, shows the exit-preview button. Exiting flies
 * back to the parent's originPos and originRot, hides that button and turns the mode off, and both
 * finished moves call parentPage.OnMouseScrollEnd.
 */
using System.Collections.Generic;
using System.Linq;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class XWPointSelectWin : MonoBehaviour
    {
        private XWPointEditPage parentPage;
        public Text xwPointCount;
        public Button moveToXWPointBtn;
        public Button exitPreviewBtn;
        public Dropdown xwSelectDropDown;
        /// <summary>
        /// Replaced on every Refresh and put in sort order by InitDropDown, so its index i matches
        /// dropdown option i + 1.
        /// </summary>
        private List<XWPointModel> pointList = new List<XWPointModel>();

        private void Start()
        {
            moveToXWPointBtn.onClick.AddListener(OnMoveToXWPointBtnClicked);
            xwSelectDropDown.onValueChanged.AddListener(OnSelectXWPoint);
            exitPreviewBtn.onClick.AddListener(OnExitPreviewBtn);
        }

        public void Init(XWPointEditPage parentPage)
        {
            this.parentPage       = parentPage;
            Refresh();
            // The exit button stays hidden until a move to a point has finished.
            exitPreviewBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reloads the points and rebuilds the dropdown; the count comes from the reloaded list.
        /// </summary>
        public void Refresh()
        {
            pointList = Singleton<PointManager>.Instance.GetModels<XWPointModel>();
            InitDropDown();
            xwPointCount.text = pointList.Count.ToString();
        }

        private void InitDropDown()
        {
            Utils.SetDropUp(xwSelectDropDown);

            var options = new List<Dropdown.OptionData>();
            // The first option is a placeholder with a null model, so choosing index 0 never moves
            // the camera.
            options.Add(new PointDropDownData("请选择相位点进行跳转", null));    // 添加请选择选项
            // Sorts ascending by sort; LINQ's OrderBy is stable, so equal values keep
            // PointManager's order.
            pointList = pointList.OrderBy(point => point.sort).ToList();
            foreach (var xwModel in pointList)
            {
                options.Add(new PointDropDownData(xwModel.name, xwModel));
            }

            xwSelectDropDown.ClearOptions();
            xwSelectDropDown.AddOptions(options);
        }

        private void OnMoveToXWPointBtnClicked()
        {
            // Nothing happens until the parent has a selected point control.
            if (parentPage.selectedPointCtrl == null) return;
            MoveCameraToPoint(parentPage.selectedPointModel.GetCameraPosition(), parentPage.selectedPointModel.rotation);
        }

        private void OnExitPreviewBtn()
        {
            GameManager.Instance.ChangeCameraPosRot(parentPage.originPos, parentPage.originRot, true, 
                pos => { exitPreviewBtn.gameObject.SetActive(false); parentPage.OnMouseScrollEnd(); Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false);}
            );
        }

        private void OnSelectXWPoint(int value)
        {
            // The option is looked up from the dropdown's current value and cast to
            // PointDropDownData to reach its model.
            var pointData = xwSelectDropDown.options[xwSelectDropDown.value] as PointDropDownData;
            if (pointData.pointModel == null) return;
            MoveCameraToPoint((pointData.pointModel as XWPointModel).GetCameraPosition(), pointData.pointModel.rotation);
        }

        private void MoveCameraToPoint(Vector3 pos, Vector3 rot)
        {
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true);
            // The exit button appears only in the completion callback, once the camera has
            // arrived.
            GameManager.Instance.ChangeCameraPosRot(pos, rot, true, 
                posBack => { exitPreviewBtn.gameObject.SetActive(true);parentPage.OnMouseScrollEnd(); }
            );
        }
    }
}
