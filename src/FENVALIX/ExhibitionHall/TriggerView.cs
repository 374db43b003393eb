/*
 * Places a trigger area, described by a TriggerModel, as a coloured sprite plane that can be
 * moved, resized and selected. Init wires the plane's events to the TriggerSlotController, applies
 * colour, layer, scale, position and rotation, then attaches abilities. On Windows the sprite's
 * visibility is not set from the model, the collider sits slightly differently and the view is not
 * re-parented. UpdatePosition offsets the model position by the trigger's distance along Z or Y,
 * depending on the parent type.
 */
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public class TriggerView : SlotViewBase
    {
        private SpriteRenderer sprite;

        private FlexiblePlane plane;

        private MoveAbility moveAblity;

        private BoxCollider boxCollider;

        private TriggerModel triggerModel
        {
            get
            {
                return controller.model as TriggerModel;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            TriggerModel model = controller.GetModel<TriggerModel>();
            name = "Trigger_" + model.id.ToString();
            plane = transform.GetComponent<FlexiblePlane>();
            plane.Init();
            slotView = plane.triggerCollider.gameObject;
            boxCollider = plane.triggerCollider.GetComponent<BoxCollider>();


            plane.OnPositionChange += (controller as TriggerSlotController).UpdatePosition;
            plane.OnScaleChange += (controller as TriggerSlotController).UpdateSize;
            plane.OnRotationChange += (controller as TriggerSlotController).UpdateRotation;
            //获取显示用的SpriteRenderer
            sprite = plane.triggerCollider.GetComponent<SpriteRenderer>();

            sprite.color = model.color;
            // Outside Windows, the sprite's visibility follows isShowTrigger, where 1 shows it. On
            // Windows, the sprite keeps its current enabled state.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                DisplayTrigger(model.isShowTrigger == 1);
            }


            SetLayer(model.layer);

            UpdateScale(model.localScale);
            UpdatePosition(model.position);
            UpdateRotation(model.rotation);
            InitAbility();

            SetLayer(model.layer);
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                // Outside Windows, the trigger moves to its grandparent once it is set up.
                // SetParent keeps world placement, so the local values applied above are converted
                // rather than lost.
                transform.SetParent(transform.parent.parent);
            }
        }

        /// <summary>
        /// 设置层级
        /// </summary>
        public void SetLayer(int layer)
        {
            // Example with layer 4: the sprite sorts at 4, the collider's center Z is 4 ×
            // LAYER_OFFSET (plus 0.001 outside Windows), and the edge points go on layer 5, one
            // above the sprite.
            sprite.sortingOrder = layer;
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                sprite.GetComponent<BoxCollider>().center = new Vector3(0, 0, sprite.sortingOrder * ExhibitionHallConst.LAYER_OFFSET + 0.001f);
            }
            else
            {
                sprite.GetComponent<BoxCollider>().center = new Vector3(0, 0, sprite.sortingOrder * ExhibitionHallConst.LAYER_OFFSET);
            }

            plane.SetPointLayer(layer + 1);
        }

        /// <summary>
        /// distance is stored in thousandths. A distance of 50 on a wall, mpanel or qjImg parent
        /// adds 0.05 to Z, on a floor or ceiling it adds 0.05 to Y, and any other parent type uses
        /// the position as given.
        /// </summary>
        public void UpdatePosition(Vector3 position)
        {
            Vector3 localPos = position;

            if (triggerModel.parentType == AttachType.wall
                || triggerModel.parentType == AttachType.mpanel
                || triggerModel.parentType == AttachType.qjImg)
            {
                localPos = position.SetZ(position.z + triggerModel.distance * 0.001f);
            }
            else if (triggerModel.parentType == AttachType.floor
                || triggerModel.parentType == AttachType.ceiling)
            {
                localPos = position.SetY(position.y + triggerModel.distance * 0.001f);
            }
            else
            {
                localPos = position;
            }

            transform.localPosition = localPos;
        }

        public void UpdateRotation(Quaternion rotation)
        {

            transform.localRotation = rotation;
        }

        public void UpdateScale(Vector3 scale)
        {
            // Detaching first makes localScale a world scale, and SetParent keeps world scale when
            // reattaching. The collider therefore ends at world size (x, y, 1) whatever this
            // transform's scale, and the edge points use the recomputed local X and Y.
            slotView.transform.SetParent(null);
            slotView.transform.localScale = scale.SetZ(1);
            slotView.transform.SetParent(transform);
            plane.SetEdgePointPosition(slotView.transform.localScale.x, slotView.transform.localScale.y);
        }

        public override void InitAbility()
        {
            moveAblity = slotView.AddComponent<MoveAbility>();
            moveAblity.OnMoveAction += (controller as TriggerSlotController).UpdatePosition;
            moveAblity.moveTarget = transform;
            // Unlike the text and video views, the move ability's parent here is the controller's
            // SlotParent, not this transform's parent.
            moveAblity.parent = controller.SlotParent;

            selectAbility = plane.triggerCollider.gameObject.AddComponent<SelectCommodityAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectCommodityAbility).model = controller.GetModel<TriggerModel>();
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

        /// <summary>
        /// 调试用
        /// </summary>
        /// <param name="isDisplay"></param>
        public void DisplayTrigger(bool isDisplay)
        {
            // DisplayTrigger and EnableRender both toggle the same sprite, and IsTriggerEnabled
            // reads that state back.
            sprite.enabled = isDisplay;
        }

        public bool IsTriggerEnabled()
        {
            return sprite.enabled;
        }
        public void SetColor(Color color)
        {
            sprite.color = color;
        }

        /// <summary>
        /// 启用一个触发 
        /// </summary>
        public void EnableRender(bool active)
        {
            sprite.enabled = active;
        }


    }
}
