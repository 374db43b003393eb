/*
 * Builds and drives the on-screen form of an image slot: it takes a FlexiblePlane on the same
 * object, reads layer, rotation, position, scale and colour from the slot's ImageSlotModel, and
 * applies them. Edits made through the plane's handles or by dragging are sent back to the
 * ImageSlotController, while the Set methods push model values into the scene. SetLayer also
 * restacks the child image, trigger and text slots that SlotManager finds under this slot's id, so
 * their draw order follows this slot's mask.
 */
using UnityEngine;
using FENVALIX.Common;
using TMPro;
using UnityEngine.Rendering;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 影像槽位视图
    /// </summary>
    public class ImageSlotView : SlotViewBase
    {
        /// <summary>
        /// 平面
        /// </summary>
        private FlexiblePlane plane;

        /// <summary>
        /// 物体移动能力
        /// </summary>
        private MoveAbility moveAblity;

        /// <summary>
        /// Looked up by the child name "ImageOptions" in CreateSlotView, so any reference set in
        /// the inspector is replaced at init.
        /// </summary>
        public Transform imageOptions;//序号，删除，复制

        private SpriteRenderer spriteRenderer;

        private BoxCollider boxCollider;

        /// <summary>
        /// 影像槽位模型
        /// </summary>
        private ImageSlotModel imgSlotModel { get { return controller.GetModel<ImageSlotModel>(); } }
        public override void Init()
        {
            base.Init();
            CreateSlotView();
        }

        /// <summary>
        /// 创建槽位外观
        /// </summary>
        private void CreateSlotView()
        {
            ImageSlotModel model = controller.GetModel<ImageSlotModel>();
            plane = transform.GetComponent<FlexiblePlane>();
            // plane.Init must run before triggerCollider is read, because the sprite renderer,
            // collider, mask and slotView all come from that object.
            plane.Init();
            spriteRenderer = plane.triggerCollider.GetComponent<SpriteRenderer>();
            boxCollider = plane.triggerCollider.GetComponent<BoxCollider>();
            imageOptions = transform.Find("ImageOptions");
            gameObject.name = "ImageSlot_" + model.id;
            // Plane handle edits go straight to the controller, so the controller must be an
            // ImageSlotController for these subscriptions to work.
            plane.OnPositionChange += (controller as ImageSlotController).UpdatePosition;
            plane.OnScaleChange += (controller as ImageSlotController).UpdateSize;
            plane.OnRotationChange += (controller as ImageSlotController).UpdateRotation;
            // slotView must be set before SetScale and InitAbility, which scale it and add
            // components to it. imageOptions must be found before SetLayer, which reads its
            // SortingGroup.
            slotView = plane.triggerCollider.gameObject;
            SetLayer(model.layer);
            SetRotation(model.rotation);
            SetPosition(model.position);
            SetScale(model.localScale);
            SetColor(model.color);
            InitAbility();
        }

        /// <summary>
        /// 设置图层
        /// </summary>
        public void SetLayer(int layer)
        {
            // For layer L the mask covers sorting orders L-3 to L, the image sprite draws at L-3,
            // and the options and edge points draw at L-2. For example, L = 10 gives a mask of
            // 7–10, a sprite at 7 and options at 8. The collider is pushed along local Z by (L-3)
            // layer offsets.
            SpriteMask spriteMask = plane.triggerCollider.GetComponent<SpriteMask>();
            spriteMask.frontSortingOrder = layer;
            spriteMask.backSortingOrder = spriteMask.frontSortingOrder - 3;
            var sprite = spriteMask.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = layer - 3;
            spriteMask.GetComponent<BoxCollider>().center = new Vector3(0, 0, (layer - 3) * ExhibitionHallConst.LAYER_OFFSET);
            imageOptions.GetComponent<SortingGroup>().sortingOrder = (layer - 2);
            plane.SetPointLayer(layer - 2);
            var model = (controller.model as ImageSlotModel);
            // Child images get L-2 (8 in the example), which puts them above this slot's sprite
            // and inside its mask range.
            foreach (var slot in SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(model.id))
            {
                slot.SetLayer(layer - 2);
            }
            foreach (var slot in SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(model.id))
            {
                // Triggers and texts are offset from their own stored layer, not from L. A trigger
                // at layer 12 is set to 11, and a text at 12 is set to 9.
                TriggerModel qjModel = slot.model as TriggerModel;
                slot.SetLayer(qjModel.layer - 1);
            }
            foreach (var slot in SlotManager.Instance.GetSlotControllersByParentId<TextSlotController>(model.id))
            {
                TextSlotModel qjModel = slot.model as TextSlotModel;
                slot.SetLayer(qjModel.layer - 3);
            }
        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        public void SetColor(Color color)
        {
            this.spriteRenderer.color = color;
        }

        public void EnableRender(bool enable)
        {
            spriteRenderer.enabled = enable;
        }

        public void EnableCollider(bool enable)
        {
            boxCollider.enabled = enable;
        }

        /// <summary>
        /// 设置缩放
        /// </summary>
        public void SetScale(Vector3 scale)
        {
            slotView.transform.localScale = scale;
            // The edge handles follow the new x and y so they stay on the scaled outline.
            plane.SetEdgePointPosition(scale.x, scale.y);
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            Vector3 pos = Vector3.zero;
            // distance is scaled by 0.001 and added along local Z on walls and panels, and along Y
            // on floors. For example, z 0.5 with distance 20 gives z 0.52. Wall boards take the
            // position unchanged, and an unknown parent type logs an error and leaves pos at zero.
            if (imgSlotModel.parentType == AttachType.wall || imgSlotModel.parentType == AttachType.mpanel)
            {
                pos = position.SetZ(position.z + (imgSlotModel.distance * 0.001f));
            }
            else if (imgSlotModel.parentType == AttachType.floor)
            {
                pos = position.SetY(position.y + imgSlotModel.distance * 0.001f);
            }
            else if (imgSlotModel.parentType == AttachType.wallBoard)
            {
                pos = position;
            }
            else
            {
                Debug.LogError(string.Format("未知父物体类型:{0}", imgSlotModel.parentType));
            }
            transform.localPosition = pos;
        }

        /// <summary>
        /// 设置朝向
        /// </summary>
        public void SetRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        public void SetDistance(float value)
        {
            Vector3 pos = Vector3.zero;
            // Unlike SetPosition, the offset comes from the passed value rather than the model's
            // distance field. It is still added to the stored model position.
            switch (imgSlotModel.parentType)
            {
                case AttachType.wall:
                case AttachType.mpanel:
                    // Offsets the stored position along that axis by the given distance.
                    pos = imgSlotModel.position.SetZ(imgSlotModel.position.z + value * 0.001f);
                    break;
                case AttachType.floor:
                    pos = imgSlotModel.position.SetY(imgSlotModel.position.y + value * 0.001f);
                    break;
            }
            transform.localPosition = pos;
        }

        /// <summary>
        /// 初始化一些能力
        /// </summary>
        public override void InitAbility()
        {
            // MoveAbility sits on the collider object but moves the whole slot transform within
            // SlotParent. Like the plane, it reports each move to the controller's UpdatePosition.
            moveAblity = slotView.AddComponent<MoveAbility>();
            moveAblity.OnMoveAction += (controller as ImageSlotController).UpdatePosition;
            moveAblity.moveTarget = transform;
            moveAblity.parent = controller.SlotParent;
            // The select ability also sits on the collider object and receives the model. Its
            // callbacks toggle the plane's selected look through OnSelect.
            selectAbility = plane.triggerCollider.gameObject.AddComponent<SelectImageSlotAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectImageSlotAbility).model = controller.GetModel<ImageSlotModel>();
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
