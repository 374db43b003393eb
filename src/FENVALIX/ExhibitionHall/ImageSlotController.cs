/*
 * Drives an image slot. Each setter writes the value into the ImageSlotModel and, where placement
 * changes, pushes the model's resulting position or scale to the ImageSlotView. The view comes
 * from a prefab that is loaded once and shared by all instances. It is parented under the view of
 * the slot controller whose id is model.parentId, so that controller must already be registered
 * with SlotManager. Size changes made through UpdateSize are broadcast through NotificationCenter
 * with the model as payload.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 图片槽位控制器
    /// </summary>
    public class ImageSlotController : ASlotControllerBase
    {
        public static string SIZE_CHANGE_EVENT = "size_change_event";
        /// <summary>
        /// Cached across all instances; InitView loads it from Resources only on first use.
        /// </summary>
        public static GameObject viewPrefab;
        private ImageSlotModel imgSlotModel
        {
            get { return model as ImageSlotModel; }
        }

        public ImageSlotController(ASlotModelBase _model,Transform _parent,object args) : base(_model,_parent,args)
        {
           
        }


        public override void InitModel(ASlotModelBase model)
        {
            model.controller = this;
            this.model = model;
            model.Init();
        }

        public override void InitView()
        {
            if (viewPrefab == null)
            {
                viewPrefab = Resources.Load<GameObject>("FENVALIX/ExhibitionHall/Prefabs/ImageSlot");
            }
            view = GameObject.Instantiate(viewPrefab).AddComponent<ImageSlotView>();
            // Assigning SlotParent here skips the base lookup under root, and the parent
            // controller's view must already exist.
            SlotParent = SlotManager.Instance.GetSlotController(model.parentId).view.transform;
            view.transform.SetParent(SlotParent);
            view.controller = this;
            view.Init();
        }
        public void SetHeight(float height)
        {
            this.GetModel<ImageSlotModel>().SetHeight(height);
            // Re-applies the stored position through SetPosition after the height change, then
            // copies model.position to the view.
            this.GetModel<ImageSlotModel>().SetPosition(model.position);
            this.GetView<ImageSlotView>().SetPosition(model.position);
        }
        public void LockController(bool isLock)
        {
            model.isLock = isLock;
        }
        public void UpdatePosition(Vector3 position)
        {
            Vector3 pos = Vector3.zero;
            // The distance is scaled by 0.001 and the point is pulled back by that amount: along z
            // on walls and panels, along y on floors. For example, distance 20 lowers z by 0.02.
            // Wall boards take the position as is, and any other parent type leaves pos at
            // Vector3.zero.
            switch (imgSlotModel.parentType)
            {
                case AttachType.wall:
                case AttachType.mpanel:
                    pos = position.SetZ(position.z- imgSlotModel.distance*0.001f);
                    break;
                case AttachType.floor:
                    pos = position.SetY(position.y - imgSlotModel.distance * 0.001f);
                    break;
                case AttachType.wallBoard:
                    pos = position;
                    break;
            }
            this.GetModel<ImageSlotModel>().SetPosition(pos);
            this.GetView<ImageSlotView>().SetPosition(model.position);
        }

        public void UpdateRotation(Quaternion rotation)
        {
            this.GetModel<ImageSlotModel>().SetRotation(rotation);
            this.GetView<ImageSlotView>().SetRotation(rotation);
        }

        public void UpdateSize(Vector3 size)
        {
            // Only the model changes here. Unlike SetSize, the view is not rescaled, and listeners
            // of SIZE_CHANGE_EVENT receive the model.
            this.GetModel<ImageSlotModel>().SetSize(size);
           
            NotificationCenter.Instance.SendNotification(SIZE_CHANGE_EVENT, model);
        }

        public void SetSize(Vector3 size)
        {
            this.GetModel<ImageSlotModel>().SetSize(size);
            // Vertical slots also refresh the view position from the model after the size change.
            if(imgSlotModel.direction == SlotDirection.Vertical)
            {
                this.GetView<ImageSlotView>().SetPosition(imgSlotModel.position );
            }
            this.GetView<ImageSlotView>().SetScale(model.localScale);
        }
        public override void SetLayer(int layer)
        {
            model.layer = layer;
            this.GetView<ImageSlotView>().SetLayer(layer);
        }
        public void SetColor(Color color)
        {
            this.GetModel<ImageSlotModel>().color = color;
            this.GetView<ImageSlotView>().SetColor(color);
        }
        public override void EnabelRender(bool enable)
        {
            // A model with isDisplay set is always rendered: a requested false is overridden to
            // true.
            if(this.GetModel<ImageSlotModel>().isDisplay)
            {
                enable = true;
            }

            this.GetView<ImageSlotView>().EnableRender(enable);
        }
        public void EnabelCollider(bool enable)
        {
            this.GetView<ImageSlotView>().EnableCollider(enable);
        }
        public void SetDisplayStateInWeb(bool isDisplay)
        {
            this.GetModel<ImageSlotModel>().isDisplay = isDisplay;
        }
        public bool GetDisplayStateInWeb()
        {
            return this.GetModel<ImageSlotModel>().isDisplay;
        }
        public override void Dispose()
        {
            base.Dispose();
        }

        public void SetElementId(long value)
        {
            this.GetModel<ImageSlotModel>().SetElementId(value);
        }
        public void SetDistance(int value)
        {
            this.GetModel<ImageSlotModel>().SetDistance(value);
            this.GetView<ImageSlotView>().SetPosition(model.position);
        }
        public override void SetColliderActive(bool value)
        {
            this.GetView<ImageSlotView>().SetBoxColliderActive(value);
        }
    }
}
