/*
 * Abstract base for controllers that tie one point model to an optional view placed under a parent
 * transform. Subclasses supply model setup, view loading and display toggling.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public abstract class ABasePointController
    {
        public ABasePointModel model;
        public ABasePointView view;
        public Transform parent;

        public long netId => model.netId;
        public ABasePointController() { }

        /// <summary>
        /// Sets parent before InitModel and InitView, because a subclass's InitView may load a view
        /// and parent it there.
        /// </summary>
        public ABasePointController(ABasePointModel model, Transform parent, object args)
        {
            this.parent = parent;
            InitModel(model);
            InitView();
        }

        public abstract void InitModel(ABasePointModel model);

        public abstract void InitView();

        public abstract void SetDisplayView(bool value);

        protected abstract void LoadView();

        protected abstract void UnLoadView();

        /// <summary>
        /// Uses 'as', so a mismatched type gives null instead of throwing.
        /// </summary>
        public T GetView<T>() where T : ABasePointView
        {
            return view as T;
        }

        public T GetModel<T>() where T : ABasePointModel
        {
            return model as T;
        }

        public virtual void Dispose()
        {
            model = null;
            view?.DestoryView();
        }
    }
}
