/*
 * Previews the points of the selected path by moving the camera rig from point to point, stepping
 * through the path's point id list with wraparound. Show hides the parent's edit controls, saves
 * the rig's pose and jumps to the selected point. Hide restores the controls and moves the rig
 * back to the saved pose.
 */
namespace _Test.SyraTro
{
    using UnityEngine;
    using UnityEngine.UI;
    using FENVALIX.ExhibitionHall;

    public class RoamingPreviewPointWin : MonoBehaviour
    {
        private RoamingEditPage parentPage;

        public Button preBtn;
        public Button nextBtn;
        public Button closeBtn;

        public Text curIndexText;
        private Vector3 posTmp;
        private Vector3 rotTmp;
        /// <summary>
        /// Zero-based position in the path's point id list; it is shown one-based, for example
        /// "3/5".
        /// </summary>
        private int curIndex;

        public void Show(RoamingEditPage parentPage)
        {
            this.parentPage = parentPage;
            gameObject.SetActive(true);
            closeBtn.gameObject.SetActive(true);
            this.parentPage.pathEditPlane.SetActive(false);
            this.parentPage.pathEditPlane.SetActive(false);
            this.parentPage.roamingPointEditWin.gameObject.SetActive(false);
            this.parentPage.backTopBarPageBtn.gameObject.SetActive(false);
            // Looks up the selected point's net id in the path's list; an id that is not found
            // gives -1, which shows as "0/N", and the next button then goes to index 0.
            curIndex = parentPage.selectedPathModel.pointList.IndexOf(parentPage.selectedPointModel.netId);

            // Saves the rig's current pose so Hide can move the camera back to it.
            posTmp = GameManager.Instance.cameraRig.position;
            rotTmp = GameManager.Instance.cameraRig.rotation.eulerAngles;
            GameManager.Instance.ChangeCameraPosRot(parentPage.selectedPointModel.position, parentPage.selectedPointModel.rotation, true, (Vector3 pos) =>
             {
                 // After each camera move the parent's scroll-end handler runs.
                 parentPage.OnMouseScrollEnd();
             });
            Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(true);
            curIndexText.text = $"{curIndex + 1}/{parentPage.selectedPathModel.pointList.Count}";
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            parentPage.pathEditPlane.SetActive(true);
            closeBtn.gameObject.SetActive(false);

            parentPage.pathEditPlane.SetActive(true);
            parentPage.roamingPointEditWin.gameObject.SetActive(true);
            parentPage.backTopBarPageBtn.gameObject.SetActive(true);

            // Switches the multiple-ceiling mode off only once the camera has moved back.
            GameManager.Instance.ChangeCameraPosRot(posTmp, rotTmp, true, (Vector3 pos) =>
            {
                parentPage.OnMouseScrollEnd();
                Singleton<ExhibitionHallHelper>.Instance.SwitchMultipleCeiling(false);
            });
        }

        private void Start()
        {
            preBtn.onClick.AddListener(OnPreBtnClicked);
            nextBtn.onClick.AddListener(OnNextBtnClicked);
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
        }

        private void OnPreBtnClicked()
        {
            curIndex--;
            // Wraps backwards; with 5 points, index 0 goes to 4.
            if (curIndex < 0)
            {
                curIndex = parentPage.selectedPathModel.pointList.Count - 1;
            }
            MovePoint();
        }

        private void OnNextBtnClicked()
        {
            curIndex++;
            // Wraps forwards; with 5 points, index 4 goes to 0.
            if (curIndex >= parentPage.selectedPathModel.pointList.Count)
            {
                curIndex = 0;
            }
            MovePoint();
        }

        private void MovePoint()
        {
            long curId = parentPage.selectedPathModel.pointList[curIndex];
            // Resolves the point id to its controller to get the model's position and rotation.
            RoamingPointModel nextModel = PointManager.Instance.GetPointController<RoamingPointController>(curId).GetModel<RoamingPointModel>();
            GameManager.Instance.ChangeCameraPosRot(nextModel.position, nextModel.rotation, true, (Vector3 pos) =>
            {
                parentPage.OnMouseScrollEnd();
            });
            curIndexText.text = $"{curIndex + 1}/{parentPage.selectedPathModel.pointList.Count}";
        }

        private void OnCloseBtnClicked()
        {
            Hide();
        }
    }
}
