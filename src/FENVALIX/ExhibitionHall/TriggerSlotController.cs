/*
 * Controls a trigger marker attached to another slot. InitView puts the view under the parent
 * slot's view. UpdatePosition pushes the position away from the parent surface by the model's
 * distance, along Z or Y depending on the parent type. UpdateSize rescales the view and announces
 * the change through NotificationCenter, passing the model. The triggerModel and triggerView
 * properties cast again on every access.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class TriggerSlotController : ASlotControllerBase
    {
        /// <summary>
        /// Notification names. Only SIZE_CHANGE_EVENT is sent from this class.
        /// </summary>
        public static string ENTER_COMMODITY_EVENT = "enter_commodity_event";
        public static string EXIT_COMMODITY_EVENT = "exit_commodity_event";
        public static string SIZE_CHANGE_EVENT = "size_change_event";

        TriggerModel triggerModel
        {
            get
            {
                return this.GetModel<TriggerModel>();
            }
        }
        TriggerView triggerView
        {
            get
            {
                return this.GetView<TriggerView>();
            }
        }

        public TriggerSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }

        public override void InitModel(ASlotModelBase model)
        {
            model.controller = this;
            this.model = model;
            this.model.Init();
        }

        public override void InitView()
        {
            GameObject viewPrefab = Resources.Load<GameObject>("FENVALIX/ExhibitionHall/Prefabs/TriggerView");

            AttachType curParentType = (model as TriggerModel).parentType;
            // Each listed parent type resolves its parent the same way. For an unknown type, an
            // error is logged and SlotParent keeps its previous value.
            switch (curParentType)
            {
                case AttachType.qjImg:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                case AttachType.textSlot:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                case AttachType.wall:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                case AttachType.floor:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                case AttachType.ceiling:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                case AttachType.mpanel:
                    SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
                    break;
                default:
                    Debug.LogError("添加触发器，InitView");
                    break;
            }

            // Instantiating with a parent creates the view directly as a child of the parent
            // slot's view.
            GameObject t_viewObj = GameObject.Instantiate(viewPrefab, SlotParent);
            view = t_viewObj.AddComponent<TriggerView>();
            view.controller = this;
            view.Init();
        }

        public void UpdateServerInfo(CommodityBackVO data)
        {
            // Updates the model only; the view is not refreshed here.
            triggerModel.UpdateInfo(data.name, data.info, data.type, data.typeValue, data.subValue, data.subValueSecond, data.iconColor, data.audioId, data.iconSize, data.isIconDisplay);
        }

        override public void SetLayer(int value)
        {
            model.layer = value;
            this.GetView<TriggerView>().SetLayer(value);
        }

        /// <summary>
        /// 设置名称
        /// </summary>
        public void UpdateName(string name, string des, long audioId, int iconSize)
        {
            // The local model is cast from the field, so the writes land on the shared model.
            // audioType is set to "user" regardless of the audioId passed.
            TriggerModel model = this.model as TriggerModel;
            model.name = name;
            model.info = des;
            model.audioId = audioId;
            model.audioType = "user";
            model.iconSize = iconSize;
        }

        /// <summary>
        /// 更新位置
        /// </summary>
        /// <param name="position"></param>
        public void UpdatePosition(Vector3 position)
        {
            Vector3 endPosition = position;
            AttachType parentType = triggerModel.parentType;
            switch (parentType)
            {
                case AttachType.wall:
                case AttachType.qjImg:
                case AttachType.mpanel:
                    // Example: z 0.3 with a distance of 100 gives 0.2, while a distance of 500
                    // gives -0.2, which is clamped to 0. Ceiling and floor use Y, so y 2.0 with a
                    // distance of 100 gives 1.9. A textSlot parent has no case, so it keeps the
                    // position unchanged.
                    float endZPosition = position.z - triggerModel.distance * 0.001f;
                    if (endZPosition <= 0)
                    {
                        endZPosition = 0;
                    }
                    endPosition = position.SetZ(endZPosition);
                    break;
                case AttachType.ceiling:
                case AttachType.floor:
                    // On floors and ceilings the offset goes along Y instead, as TriggerView adds it,
                    // and is not clamped.
                    endPosition = position.SetY(position.y - triggerModel.distance * 0.001f);
                    break;
            }
            triggerModel.UpdatePosition(endPosition);
            // The view receives the position as the model stored it, not endPosition directly.
            this.GetView<TriggerView>().UpdatePosition(model.position);
        }

        /// <summary>
        /// 更新旋转
        /// </summary>
        /// <param name="rotation"></param>
        public void UpdateRotation(Quaternion rotation)
        {
            triggerModel.UpdateRotation(rotation);
            triggerView.UpdateRotation(rotation);
        }


        /// <summary>
        /// 更新view索引
        /// </summary>
        public void UpdateViewSibling(int index)
        {
            // The sibling index set here feeds UpdateLayerModel, so reorder the view before
            // recomputing the layer.
            view.transform.SetSiblingIndex(index);
        }

        /// <summary>
        /// 更新layer
        /// </summary>
        public void UpdateLayerModel(int parentLayer)
        {
            // The layer is the sibling index plus the parent's layer. For example, index 2 under a
            // parent layer of 10 gives 12.
            triggerModel.SetLayer(view.transform.GetSiblingIndex() + parentLayer);
            this.GetView<TriggerView>().SetLayer(model.layer);
        }

        /// <summary>
        /// 更新缩放
        /// </summary>
        public void UpdateScale(Vector3 scale)
        {
            triggerModel.SetSize(scale);
            // Unlike UpdateSize, this skips the reposition and sends no notification.
            this.GetView<TriggerView>().UpdateScale(model.localScale);
        }

        /// <summary>
        /// 更新缩放
        /// </summary>
        public void UpdateSize(Vector3 size)
        {
            this.GetModel<TriggerModel>().SetSize(size);
            if (triggerModel.direction == SlotDirection.Vertical)
            {
                // Vertical triggers are repositioned after a resize, which is not done for other
                // directions.
                triggerView.UpdatePosition(triggerModel.position);
            }
            triggerView.UpdateScale(triggerModel.localScale);
            // Listeners receive the model itself after its size has changed.
            NotificationCenter.Instance.SendNotification(SIZE_CHANGE_EVENT, model);
        }

        public void OnDispose()
        {
            if (view != null)
            {
                // Destroys the view only if InitView created one.
                view.DestroyView();
            }
        }

        public void SwitchState(bool active)
        {
            view.GetComponent<SpriteRenderer>().enabled = false;
            view.GetComponent<BoxCollider>().enabled = active;
        }

        public void SetElementId(long value)
        {
            model.SetElementId(value);
        }

        public void SetDirection(SlotDirection value)
        {
            this.GetModel<TriggerModel>().SetDirection(value);
        }
        public override void SetColliderActive(bool value)
        {
            this.GetView<TriggerView>().SetBoxColliderActive(value);
        }
        public void SetDistance(int value)
        {
            triggerModel.distance = value;
            // model.position is not recomputed here. The view is given the stored position again
            // so that it can apply the new distance itself.
            triggerView.UpdatePosition(triggerModel.position);
        }
        public void SetColor(Color value)
        {
            triggerModel.color = value;
            triggerView.SetColor(value);
        }
        public override void EnabelRender(bool enable)
        {
            triggerView.EnableRender(enable);
        }
    }
}
