/*
 * Builds and drives a text slot: a resizable plane with a background sprite and a TextMeshPro
 * label, placed from a TextSlotModel. Init wires the plane's position, scale and rotation events
 * to the TextSlotController, applies the model's values, and attaches move and select abilities to
 * the plane's trigger object. The setters are public so the controller can push later model
 * changes, and selection switches the plane between its selected and deselected state.
 */
using UnityEngine;

using TMPro;
using FENVALIX.ExhibitionHall;


namespace FENVALIX.ExhibitionHall
{
    public class TextSlotView : SlotViewBase
    {

        private FlexiblePlane plane;
        private MoveAbility moveAblity;

        private SpriteRenderer spriteRenderer;
        private BoxCollider boxCollider;

        public TextMeshPro textMeshPro;

        private void Start()
        {

        }

        private void Update()
        {

        }

        public override void Init()
        {
            base.Init();
            CreateSlotView();
        }

        /// <summary>
        /// Order matters here: plane.Init runs before triggerCollider is read, and slotView and
        /// textMeshPro must be assigned before SetScale, SetColor and InitAbility use them.
        /// </summary>
        private void CreateSlotView()
        {
            var model = controller.GetModel<TextSlotModel>();
            plane = transform.GetComponent<FlexiblePlane>();
            plane.Init();
            spriteRenderer = plane.triggerCollider.GetComponent<SpriteRenderer>();
            boxCollider = plane.triggerCollider.GetComponent<BoxCollider>();
            // Changes that the plane reports are forwarded to the controller's update methods, so
            // the model follows edits made on the view.
            plane.OnPositionChange += (controller as TextSlotController).UpdatePosition;
            plane.OnScaleChange += (controller as TextSlotController).UpdateSize;
            plane.OnRotationChange += (controller as TextSlotController).UpdateRotation;
            slotView = plane.triggerCollider.gameObject;

            textMeshPro = transform.Find("TextMeshPro").GetComponentInChildren<TextMeshPro>();

            SetLayer(model.layer);
            SetRotation(model.rotation);
            SetPosition(model.position);
            SetScale(model.localScale);
            // SetColor and SetTextColor both write textMeshPro.color. The model's color therefore
            // tints the text, while the background comes only from bgColor.
            SetColor(model.color);
            SetBgColor(model.bgColor);
            InitAbility();

            SetText(model.content);
            SetFontStyles(model.fontStyles);
            SetTextColor(model.color);
            SetFontSize(model.textSize);
            SetAlignment(model.textAlignOption);
            SetFontAssetName(model.font);
        }

        /// <summary>
        /// Example with layer 10: the mask's front order is 10 and its back order is 7, the
        /// background sprite sorts at 7, and the collider's center Z is 7 × LAYER_OFFSET.
        /// </summary>
        public void SetLayer(int layer)
        {
            SpriteMask sm = plane.triggerCollider.GetComponent<SpriteMask>();
            sm.frontSortingOrder = layer;
            sm.backSortingOrder = sm.frontSortingOrder - 3;
            sm.GetComponent<SpriteRenderer>().sortingOrder = layer - 3;
            sm.GetComponent<BoxCollider>().center = new Vector3(0, 0, (layer - 3) * ExhibitionHallConst.LAYER_OFFSET);

            plane.SetPointLayer(layer);
        }

        public void SetColor(Color color)
        {
            textMeshPro.color = color;
        }

        public void SetBgColor(Color color)
        {
            spriteRenderer.color = color;
        }

        /// <summary>
        /// Only alpha changes, so the RGB from SetBgColor survives hiding and showing. Showing
        /// forces alpha to 1 even if bgColor had a partial alpha.
        /// </summary>
        public void SetDisplayBg(bool isDisplay)
        {
            if (isDisplay)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
            }
            else
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
            }
        }

        /// <summary>
        /// Scale is taken in world units for the plane, the text box and the edge points, so (2, 1,
        /// 1) gives a 2 by 1 text rect. UpdateTextSize, by contrast, expects thousandths.
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            slotView.transform.localScale = scale;
            textMeshPro.rectTransform.sizeDelta = new Vector2(scale.x, scale.y);
            plane.SetEdgePointPosition(scale.x, scale.y);
        }

        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        /// <summary>
        /// The size is given in thousandths: (2000, 500, 1000) becomes a 2 by 0.5 text rect and a
        /// (2, 0.5, 1) background scale.
        /// </summary>
        public void UpdateTextSize(Vector3 _size)
        {
            textMeshPro.rectTransform.sizeDelta = new Vector2(_size.x * 0.001f, _size.y * 0.001f);
            spriteRenderer.transform.localScale = new Vector3(_size.x * 0.001f, _size.y * 0.001f, _size.z * 0.001f);
        }

        public void SetText(string _text)
        {
            textMeshPro.text = _text;
        }

        public void SetFontStyles(FontStyles _styles)
        {
            textMeshPro.fontStyle = _styles;
        }

        public void SetTextColor(Color _color)
        {
            textMeshPro.color = _color;
        }

        /// <summary>  
        /// 根据Resources/font下的Font Asset 设置TextMeshPro的Font Asset  
        /// 可以设置TextMeshPro的Font Asset的值为字体的名称  
        /// </summary>  
        /// <param name="_fontAssetName">字体名</param>  
        public void SetFontAssetName(string _fontAssetName)
        {
            // On a miss, the error is logged and the label keeps its current font.
            TMP_FontAsset _fontAsset = Resources.Load<TMP_FontAsset>("font/" + _fontAssetName);
            if (_fontAsset == null)
            {
                Debug.LogError("font asset is not in Resources/font fold, please correct it!!");
                return;
            }
            textMeshPro.font = _fontAsset;
        }

        public void SetFontSize(float _size)
        {
            // Stored sizes are ten times the TextMeshPro size, so 36 becomes 3.6.
            textMeshPro.fontSize = _size * 0.1f;
        }
        public void SetAlignment(TextAlignmentOptions options)
        {
            textMeshPro.alignment = options;
        }

        /// <summary>
        /// The move ability sits on the collider object but moves this whole transform and reports
        /// each new position to the controller. The select ability receives the text model.
        /// </summary>
        public override void InitAbility()
        {
            moveAblity = slotView.AddComponent<MoveAbility>();
            moveAblity.OnMoveAction += (controller as TextSlotController).UpdatePosition;
            moveAblity.moveTarget = transform;
            moveAblity.parent = transform.parent;

            selectAbility = plane.triggerCollider.gameObject.AddComponent<SelectTextSlotAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectTextSlotAbility).model = controller.GetModel<TextSlotModel>();
        }

        public void OnSelect(bool selected)
        {
            if (selected)
            {
                plane.Selected();
            }
            else
            {
                plane.Deselected();
            }
        }

        public override void DestroyView()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// This is the collider of the trigger object that both abilities are attached to.
        /// </summary>
        public void SetBoxColliderActive(bool value)
        {
            boxCollider.enabled = value;
        }

        public bool GetBoxColliderActive()
        {
            return boxCollider.enabled;
        }
    }
}
