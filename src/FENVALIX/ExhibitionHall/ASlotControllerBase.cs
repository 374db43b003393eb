/*
 * Abstract controller that binds a slot model to its view under a scene root. The constructor
 * stores the root and then calls InitModel before InitView, so subclasses can read model (its id,
 * parentId, position) while they build the view. SlotParent lazily finds or creates a container
 * under root, unless a subclass assigns one first. Dispose destroys the view and drops both
 * references.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    public abstract class ASlotControllerBase
    {
        /// <summary>
        /// 槽位控制器基类;--控制UI及2D凸凹的显隐以及媒体资源的播放于停止;
        /// </summary>
        public SlotViewBase view;
        public ASlotModelBase model;
        public Transform root;
        private Transform slotParent;
        /// <summary>
        /// Reads straight from model, so it throws a NullReferenceException once Dispose has
        /// cleared model.
        /// </summary>
        public long id
        {
            get
            {
                return model.id;
            }
        }
        public Transform SlotParent
        {
            get
            {
                if(slotParent == null)
                {
                    // The container name is the model's full runtime type name plus "Slot". A
                    // missing child is created and parented to root, so root must be set before
                    // the first read.
                    slotParent = root.Find(model.GetType()+"Slot")?.transform;
                    if(slotParent == null)
                    {
                        slotParent = new GameObject(model.GetType() + "Slot").transform;
                        slotParent.SetParent(root);
                    }
                }
                return slotParent;
            }

            set { slotParent = value; }
        }

        public ASlotControllerBase() { }
        public ASlotControllerBase(ASlotModelBase _model, Transform _parent,object args)
        {
            root = _parent;
            InitModel(_model);
            InitView();
        }
        public abstract void InitModel(ASlotModelBase _model);
        public abstract void InitView();
        public virtual void SetLayer(int layer)
        {

        }

        public T GetModel<T>() where T : ASlotModelBase
        {
            return model as T;
        }
        public T GetView<T>() where T : SlotViewBase
        {
            return view as T;
        }
        public virtual bool GetSelected()
        {
            return view.IsSelected;
        }
        public virtual void Dispose()
        {
            if (view != null)
            {
                view.DestroyView();
                view = null;
            }
            if (model != null)
            {
                model = null;
            }
        }
        public void SetSpaceId(long value)
        {
            model.SetSpaceId(value);
        }

        public virtual void SetColliderActive(bool value)
        {

        }
        public virtual void EnabelRender(bool active)
        {

        }
    }
}
