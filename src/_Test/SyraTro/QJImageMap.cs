/*
 * Edits a panorama image's placement on a map preview. Init reads the current controller, view and
 * model from EditImgPage and mirrors them onto this image. The size slider, the rotate slider and
 * dragging write back through the controller. Preview and model differ by a mirrored x and a
 * negated rotation z. Register runs at the end of Init and UnRegister in Hide, so each Init needs
 * a Hide before the next one or the slider listeners are added twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class QJImageMap : MonoBehaviour, IDragHandler
    {

        private RectTransform image;

        public RectTransform slot;
        public Slider sizeSlider;
        public Slider rotateSlider;
        float ratio;

        public Text rotateMin;

        public Text rotateMax;

        public Text rotateValue;

        Quaternion rotate;

        public CommodityMap commodityPrefab;

        EditImgPage editImagePage;

        QJImageView qjImgView;
        QJImageModel qjImgModel;
        QJImageSlotController qjImgCtrl;
        void Awake()
        {
            image = GetComponent<RectTransform>();
            // The ±180 range matches the DeltaAngle output that seeds the slider in Init.
            rotateSlider.maxValue = 180;
            rotateSlider.minValue = -180;
        }

        void Register()
        {
            sizeSlider.onValueChanged.AddListener(OnSizeChange);
            rotateSlider.onValueChanged.AddListener(OnRotateChange);
        }

        void UnRegister()
        {
            sizeSlider.onValueChanged.RemoveListener(OnSizeChange);
            rotateSlider.onValueChanged.RemoveListener(OnRotateChange);
        }

        public void Init(float ratio, Vector2 size, EditImgPage _editImagePage)
        {
            this.ratio = ratio;

            slot.sizeDelta = size;
            editImagePage = _editImagePage;
            qjImgCtrl = editImagePage.currentImageController;
            qjImgView = editImagePage.currentImageController.GetView<QJImageView>();
            qjImgModel = editImagePage.currentImageController.GetModel<QJImageModel>();

            image.GetComponent<Image>().sprite = qjImgView.sprite.sprite;
            image.GetComponent<Image>().SetNativeSize();
            // Preview scale is 10 times localScale divided by ratio; localScale 1 with ratio 2
            // gives 5.
            image.localScale = (10 * qjImgModel.localScale) / ratio;

            // For example, model position (0.3, 0.2, 0) with ratio 2 becomes (150, 100, 0), then
            // (-150, 100, 0) after x is negated.
            Vector3 position = qjImgModel.position * 1000 / ratio;
            image.localPosition = position.SetX(-position.x);
            
            sizeSlider.minValue = 0;
            sizeSlider.maxValue = 2;
            // This is the inverse of OnSizeChange. With width 200 and size.x 2000, the value is
            // 0.1 × 2000 / 200 = 1, and 1 × 200 × 10 returns 2000.
            sizeSlider.value = (0.1f * qjImgModel.size.x) / qjImgModel.imageVo.width;
            Vector3 modelEuler = qjImgModel.rotation.eulerAngles;
            image.transform.rotation = Quaternion.Euler(modelEuler.SetZ(-modelEuler.z));
            // DeltaAngle maps eulerAngles in 0–360 to -180..180; for example, 270 becomes -90.
            float modelZ = Mathf.DeltaAngle(0f, modelEuler.z);
            // Slider values are seeded before Register, so this seeding does not echo back into
            // the controller.
            rotateSlider.value = modelZ;
            rotateValue.text = modelZ.ToString();
            Register();
        }   

        public void Hide()
        {
            UnRegister();
        }

        void OnSizeChange(float value)
        {
            // The model is fetched again from the current controller rather than taken from the
            // cached qjImgModel.
            QJImageModel qJImageModel = editImagePage.currentImageController.GetModel<QJImageModel>();
            Vector2 size = value * new Vector2(qJImageModel.imageVo.width, qJImageModel.imageVo.height) * 10;
            editImagePage.currentImageController.UpdateSize(size);

            // The preview scale is read back from the model after the update.
            image.localScale = (10 * qJImageModel.localScale) / ratio;
        }

        public void OnDrag(PointerEventData eventData)
        {
            image.localPosition += new Vector3(eventData.delta.x, eventData.delta.y, 0);
            
            // This reverses the Init mapping: multiply by 0.001 × ratio, negate x, drop z. For
            // example, (-150, 100) with ratio 2 gives (0.3, 0.2, 0).
            Vector3 localPosition = image.localPosition * 0.001f*ratio;
            localPosition = localPosition.SetZ(0).SetX(- localPosition.x);

            editImagePage.currentImageController.UpdatePosition(localPosition);
        }

        void OnRotateChange(float value)
        {
            Vector3 euler = new Vector3(0, 0, value);
            rotate = Quaternion.Euler(euler);
            // Rotation goes through qjImgCtrl cached at Init, while size and drag use
            // editImagePage.currentImageController on every call.
            qjImgCtrl.UpdateRotation(rotate);

            // The preview is rotated by the opposite sign, matching its mirrored x.
            Quaternion rotation = Quaternion.Euler(new Vector3(0,0,-value));
            image.transform.rotation = rotation;
            rotateValue.text = value.ToString();
        }
    }
}
