/*
 * An editor panel for a single point of a rotate path. The path window creates it with Init and
 * opens it with Show when a start or center marker is clicked. Show works out which kind of point
 * it is, fills the height and rotation controls from the point model, and loads a camera preview
 * page parented under this panel. The height, rotation X and rotation Y handlers route each value
 * to the controller matching the detected type, then update the preview. Height changes also make
 * the parent window recompute the radius.
 */
namespace _Test.SyraTro
{
    using FENVALIX.ExhibitionHall;

    using UnityEngine;
    using UnityEngine.UI;

    public class RotatePointEditWin : MonoBehaviour
    {
        /// <summary>
        /// Stored by Init. It is used only to refresh the radius after a height edit.
        /// </summary>
        private RotatePathEditWin parentPage;
        [HideInInspector]
        public PointPreviewCameraPage pointPreviewCameraPage;

        public Button closeBtn;
        public InputField heightInput;
        public Slider rotXSlider;
        public Slider rotYSlider;
        public Text rotX;
        public Text rotY;

        private ABasePointController pointCtrl;
        private ABasePointModel pointModel;
        /// <summary>
        /// Set by CheckPointType. If a controller matches neither type, the previous value is kept.
        /// </summary>
        private RotatePointType pointType;

        public void Init(RotatePathEditWin parentPage)
        {
            this.parentPage = parentPage;
            // Rotation X is limited to -90..90 and rotation Y to -180..180.
            rotXSlider.maxValue = 90;
            rotXSlider.minValue = -90;
            rotYSlider.maxValue = 180;
            rotYSlider.minValue = -180;
            rotXSlider.value = 0;
            rotYSlider.value = 0;
            rotXSlider.onValueChanged.AddListener(OnRotXSlider);
            rotYSlider.onValueChanged.AddListener(OnRotYSlider);
            heightInput.onEndEdit.AddListener(OnHeightInput);
            closeBtn.onClick.AddListener(OnCloseBtn);
            // Hidden until Show is called.
            gameObject.SetActive(false);
        }

        public void Show(ABasePointController pointCtrl)
        {
            gameObject.SetActive(true);
            this.pointCtrl = pointCtrl;
            pointModel = pointCtrl.model;

            CheckPointType();

            // The rotation sliders are shown only for the start point. A center point exposes only
            // its height.
            rotXSlider.transform.parent.gameObject.SetActive(pointType == RotatePointType.StartPoint ? true : false);
            rotYSlider.transform.parent.gameObject.SetActive(pointType == RotatePointType.StartPoint ? true : false);

            // Assigning a slider value raises onValueChanged when it differs, so the slider
            // handlers run and write the value back through the controller.
            rotXSlider.value = pointModel.rotation.x;
            rotYSlider.value = pointModel.rotation.y;
            // The labels round up at first. For example, 12.3 shows as 13, while the slider
            // handlers later show the raw value.
            rotX.text = Mathf.Ceil(rotXSlider.value).ToString();
            rotY.text = Mathf.Ceil(rotYSlider.value).ToString();

            // The preview starts at the point's position and rotation, with a zero third vector.
            // It is parented under this panel so it is laid out with it.
            pointPreviewCameraPage = PageManager.Instance.LoadPage<PointPreviewCameraPage>(PointPreviewCameraPage.PageName, new PointPreviewCameraPage.PosRotData(pointModel.position, pointModel.rotation, Vector3.zero));
            pointPreviewCameraPage?.transform.SetParent(transform);

            // Both cases show the preview. They differ only in which model type the height is read
            // from.
            switch (pointType)
            {
                case RotatePointType.StartPoint:
                    heightInput.text = (pointModel as RotateStartPointModel).height.ToString();                    
                    pointPreviewCameraPage?.gameObject.SetActive(true);
                    break;

                case RotatePointType.CenterPoint:
                    heightInput.text = (pointModel as RotateCenterPointModel).height.ToString();
                    pointPreviewCameraPage?.gameObject.SetActive(true);
                    break;
            }
        }

        public void Hide()
        {
            // Clears the point references. The preview is a separate page object, so it is hidden
            // explicitly.
            pointCtrl = null;
            pointModel = null;
            gameObject.SetActive(false);
            pointPreviewCameraPage?.gameObject.SetActive(false);
        }

        #region ==========点击事件==========

        private void OnHeightInput(string value)
        {
            // The float is passed to the controller that matches the detected type. The preview
            // then moves to the model's position, and the parent refreshes the radius from the
            // point models.
            if (pointType == RotatePointType.StartPoint)
            {
                (pointCtrl as RotateStartPointController).SetHeight(float.Parse(value));
            }
            else if(pointType == RotatePointType.CenterPoint)
            {
                (pointCtrl as RotateCenterPointController).SetHeight(float.Parse(value));
           }

            pointPreviewCameraPage?.UpdatePosition(pointModel.position);
            parentPage.UpdateRadius();
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        #endregion



        #region ==========回调函数==========
        private void OnRotXSlider(float value)
        {
            if (pointType == RotatePointType.StartPoint)
            {
                (pointCtrl as RotateStartPointController).SetRotationX(value);
            }
            else if (pointType == RotatePointType.CenterPoint)
            {
                (pointCtrl as RotateCenterPointController).SetRotationX(value);
            }
            pointPreviewCameraPage?.UpdateRotation(pointModel.rotation);
            // Shows the raw slider value, unlike the rounded-up value set in Show.
            rotX.text = value.ToString();
        }

        private void OnRotYSlider(float value)
        {
            if (pointType == RotatePointType.StartPoint)
            {
                (pointCtrl as RotateStartPointController).SetRotationY(value);
            }
            else if (pointType == RotatePointType.CenterPoint)
            {
                (pointCtrl as RotateCenterPointController).SetRotationY(value);
            }
            // The preview is turned using the model's full rotation after the controller has
            // updated it.
            pointPreviewCameraPage?.UpdateRotation(pointModel.rotation);
            rotY.text = value.ToString();
        }
        #endregion

        /// <summary>
        /// Decides which controller cast the handlers use, by testing the runtime type of the
        /// controller passed to Show.
        /// </summary>
        private void CheckPointType()
        {
            if (pointCtrl is RotateStartPointController)
            {
                pointType = RotatePointType.StartPoint;
            }
            else if (pointCtrl is RotateCenterPointController)
            {
                pointType = RotatePointType.CenterPoint;
            }
        }

        /// <summary>
        /// Tells the two kinds of rotate point apart, so each handler picks the right controller
        /// cast.
        /// </summary>
        public enum RotatePointType
        {
            StartPoint,
            CenterPoint,
        }
    }
}
