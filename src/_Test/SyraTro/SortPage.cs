/*
 * A page with a slider that moves the camera rig up and down inside the current space. Awake loads
 * two listener pages, wires the controls and sets the slider range from the current space's
 * height. Show locks the camera controls and lifts the camera to the top of that range. Return
 * unlocks them, moves the camera to the point with id zeroXWPointNetId and hides the page.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SortPage : BasePage
    {
        public Slider scrollbar;
        public Button returnBtn;
        public static string PageName = "SortPage";

        private const float MAX_VALUE = 0.85f;
        private const float MIN_VALUE = 0.1f;
        private Vector3 cameraPos;

        public void Awake()
        {
            PageManager.Instance.LoadPage("QJImgEventListenerPage", null);
            PageManager.Instance.LoadPage("TriggerEventListenerPage", null);
            scrollbar.onValueChanged.AddListener(ScrollBarValueChange);
            returnBtn.onClick.AddListener(ReturnBtnClick);
            // The bounds are read once, so the range fits the space that was current when the page
            // first woke.
            Bounds spaceBounds = SpaceManager.Instance.GetAllSingleSpaceBounds()[GameManager.Instance.currentSpaceId];
            // The range is a share of the space height; for a space 10 units high the slider runs
            // from 1 to 8.5.
            scrollbar.maxValue = spaceBounds.size.y * MAX_VALUE;
            scrollbar.minValue = spaceBounds.size.y * MIN_VALUE;
        }

        private void ScrollBarValueChange(float arg0)
        {
            GameManager.Instance.cameraRig.MoveToY(arg0);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ReturnBtnClick()
        {
            ChangeCameraState(false);
            long zeroXWPointNetId = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
            XWPointModel zeroXWPointModel = PointManager.Instance.GetPointModel<XWPointModel>(zeroXWPointNetId);
            GameManager.Instance.ChangeCameraPosRot(zeroXWPointModel.GetCameraPosition(), zeroXWPointModel.rotation);
            Hide();
        }

        public override void Show(object args, System.Action<object> action)
        {
            ChangeCameraState(true);
            GameManager.Instance.cameraRig.MoveToY(scrollbar.maxValue);
            // The slider is set from the rig's real height after the move, and this also fires
            // ScrollBarValueChange with that value.
            scrollbar.value = GameManager.Instance.cameraRig.position.y;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// true locks rotation and left movement on non-mobile platforms and passes false to
        /// SwitchCameraStates; false undoes both.
        /// </summary>
        public void ChangeCameraState(bool state)
        {
            if (!ExhibitionHallTool.IsMobilePlat)
            {
                GameManager.Instance.mCameraControlJoystickController.ForbidenRotate(state);
                GameManager.Instance.mCameraControlJoystickController.ForbidenLeftMove(state);
            }
            GameManager.Instance.SwitchCameraStates(!state);
        }

        public void Update()
        {
           
        }
    }
}
