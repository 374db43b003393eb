/*
 * Controls a rotate-start point in the same way the rotate-center controller does. The model is
 * set up with this controller as a back-reference, and a pooled RotateStartPointView is loaded
 * whenever displayView is set and then given the model's position and rotation. Setters write the
 * model before mirroring transform and sort to any loaded view, and the per-axis rotation setters
 * merge one new angle into the model's current rotation.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RotateStartPointController : ABasePointController
    {
        /// <summary>
        /// A scratch vector shared by SetRotationX and SetRotationY. Both overwrite every component
        /// before passing it on.
        /// </summary>
        private Vector3 tmpRotate = Vector3.zero;

        public RotateStartPointController(ABasePointModel model, Transform parent, object args) : base(model, parent, args)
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
            Debug.Log("InitView");
            // The view is created immediately only if the model's displayView is true after Init.
            if (model.displayView)
            {
                LoadView();
            }
        }

        public void Selected()
        {
            if (view != null)
            {
                (view as RotateStartPointView).SelectedStatus();
            }
        }

        public void UnSelected()
        {
            if (view != null)
            {
                (view as RotateStartPointView).UnSelectedStatus();
            }
        }

        public override void Dispose()
        {
            model = null;
            if (view != null) view.DestoryView();
        }

        public override void SetDisplayView(bool value)
        {
            // The flag is saved before the branch, and LoadView does not recheck it.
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
            view = MonoSingleton<PoolManager>.Instance.LoadItem<RotateStartPointView>(RotateStartPointView.PrefabName);
            view.transform.SetParent(this.parent);
            view.controller = this;
            view.model = model;
            view.Init();
            // Pushing the model's stored transform after Init places a reused pooled view at this
            // point's position and rotation.
            SetPosition(model.position);
            SetRotation(model.rotation);

            if (view != null)
            {
                (view as RotateStartPointView).OnLoadPoint();
            }
        }

        protected override void UnLoadView()
        {
            // With nothing loaded there is nothing to release.
            if (view == null)
            {
                return;
            }

            (view as RotateStartPointView).OnUnLoadPoint();
            // Returning the GameObject to the pool and clearing view makes later setters touch
            // only the model.
            MonoSingleton<PoolManager>.Instance.UnLoadItem(view.gameObject);
            view = null;
        }

        public void SetHeight(float value)
        {
            this.GetModel<RotateStartPointModel>().SetHeight(value);

            // y is the model's stored height times 0.001, with x and z kept. For example, height
            // 2000 gives y = 2.
            Vector3 pos = model.position.SetY((model as RotateStartPointModel).height * 0.001f);
            this.GetModel<RotateStartPointModel>().SetPosition(pos);

            if (this.view != null)
            {
                (view as RotateStartPointView).SetPosition(pos);
            }
        }

        public void SetPosition(Vector3 pos)
        {
            model.SetPosition(pos);
            if (view != null)
            {
                (view as RotateStartPointView).SetPosition(pos);
            }
        }

        public void SetRotationX(float value)
        {
            // x is replaced and y and z are copied from the model. For example, rotation (0, 45,
            // 0) with value -15 becomes (-15, 45, 0).
            tmpRotate.Set(value, model.rotation.y, model.rotation.z);
            SetRotation(tmpRotate);
        }

        public void SetRotationY(float value)
        {
            // Works like SetRotationX but replaces y, keeping x and z.
            tmpRotate.Set(model.rotation.x, value, model.rotation.z);
            SetRotation(tmpRotate);
        }

        public void SetRotation(Vector3 rot)
        {
            model.SetRotation(rot);
            if (view != null)
            {
                (view as RotateStartPointView).SetRotation(rot);
            }
        }

        /// <summary>
        /// Passing isChangeValue false refreshes the view's sort without changing the stored value.
        /// </summary>
        public void SetSort(int sort, bool isChangeValue = true)
        {
            if (isChangeValue)
            {
                model.SetSort(sort);
            }
            
            if (view != null)
            {
                (view as RotateStartPointView).SetSort(sort);
            }
        }

        public void SetStatus(int status)
        {
            model.SetStatus(status);
        }

        public void SetNetId(long netId)
        {
            model.SetNetId(netId);
        }

        public void SetName(string name)
        {
            model.SetName(name);
        }

        public void SetCode(string code)
        {
            model.SetCode(code);
        }

        public void SetAudio(long audioId, string audioType)
        {
            model.SetAudio(audioId, audioType);
        }

        public void SetNote(string note)
        {
            model.SetNote(note);
        }

        public void SetScale(float scale)
        {
            // Scale goes only to a loaded view and is not kept in the model.
            if (view != null)
            {
                (view as RotateStartPointView).SetScale(scale);
            }
        }

        /// <summary>
        /// A rotate point's model keeps the id of its route in parentNetId.
        /// </summary>
        public void SetCameraRoutedId(long value)
        {
            model.SetParentNetId(value);
        }
    }
}
