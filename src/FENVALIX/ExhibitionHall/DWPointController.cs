/*
 * Controls a DW point. Its model gets this controller as a back-reference and is initialised, and
 * its pooled DWPointView is loaded only on Windows and only while the model's displayView flag is
 * set. Setters write the model first and then mirror the value to the view when one is loaded, so
 * model state outlasts an unloaded view and LoadView reapplies it.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class DWPointController : ABasePointController
    {
        public DWPointController(ABasePointModel model, Transform parent, object args) : base(model, parent, args)
        {
        }

        public override void InitModel(ABasePointModel model)
        {
            this.model = model;
            this.model.controller = this;
            this.model.Init();
        }

        public override void InitView()
        {
            // InitView does not check displayView, but LoadView does, so on Windows a hidden point
            // still gets no view.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                LoadView();
            }
        }
        
        public void Selected()
        {
            if (view != null)
            {
                (view as DWPointView).SelectedStatus();
            }
        }

        public void UnSelected()
        {
            if (view != null)
            {
                (view as DWPointView).UnSelectedStatus();
            }
        }

        public override void Dispose()
        {
            model = null;
            if (view != null)
            {
                view.DestoryView();
            }
        }

        public override void SetDisplayView(bool value)
        {
            // The flag is stored before LoadView runs, because LoadView returns early when
            // displayView is false.
            model.SetDisplayView(value);
            if (value)
            {
                LoadView();
            }
            else
            {
                UnLoadView();
            }
        }

        protected override void LoadView()
        {
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                return;
            }
            
            if (!model.displayView)
            {
                return;
            }
            
            view = MonoSingleton<PoolManager>.Instance.LoadItem<DWPointView>(DWPointView.PrefabName);
            view.transform.SetParent(this.parent);
            view.controller = this;
            view.model = model;
            view.Init();
            // Position and rotation are reapplied from the model after Init, so a reused pooled
            // view takes this point's stored transform.
            SetPosition(model.position);
            SetRotation(model.rotation);

            if (view != null)
            {
                (view as DWPointView).OnLoadPoint();
            }
        }

        protected override void UnLoadView()
        {
            if (view != null)
            {
                (view as DWPointView).OnUnLoadPoint();
                // The view goes back to the pool and the reference is cleared, so later setters
                // skip the view until it is loaded again.
                MonoSingleton<PoolManager>.Instance.UnLoadItem(view.gameObject);
                view = null;
            }
        }

        public void SetPosition(Vector3 pos)
        {
            model.SetPosition(pos);
            if (view != null)
            {
                (view as DWPointView).SetPosition(pos);
            }
        }

        public void SetRotation(Vector3 rot)
        {
            model.SetRotation(rot);
            if (view != null)
            {
                (view as DWPointView).SetRotation(rot);
            }
        }

        /// <summary>
        /// With isChangeValue false, only the view's displayed sort changes and the model keeps its
        /// stored sort.
        /// </summary>
        public void SetSort(int sort, bool isChangeValue = true)
        {
            if (isChangeValue)
            {
                model.SetSort(sort);
            }
            
            if (view != null)
            {
                (view as DWPointView).SetSort(sort);
            }
        }

        /// <summary>
        /// Scale goes only to the view. The model does not hold it, and LoadView does not reapply
        /// it.
        /// </summary>
        public void SetScale(float scale)
        {
            if (view != null)
            {
                (view as DWPointView).SetScale(scale);
            }
        }
    }
}
