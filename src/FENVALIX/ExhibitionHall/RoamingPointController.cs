/*
 * Controls a roaming point. Its model is initialised with this controller as a back-reference, and
 * its pooled RoamingPointView is loaded whenever displayView is set, with no platform check.
 * SetData copies a server record into the model field by field through the setters. Position and
 * sort are mirrored to a loaded view, while the other fields reach only the model.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class RoamingPointController : ABasePointController
    {
        public RoamingPointController(ABasePointModel model, Transform parent, object args) : base(model, parent, args)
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
            // The view loads at construction only if the model's displayView flag is already set
            // after Init.
            if (model.displayView)
            {
                LoadView();
            }
        }
        
        public void Selected()
        {
            if (view != null)
            {
                (view as RoamingPointView).SelectedStatus();
            }
        }

        public void UnSelected()
        {
            if (view != null)
            {
                (view as RoamingPointView).UnSelectedStatus();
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

        protected override void LoadView()
        {
            // This method does not check displayView, so InitView or SetDisplayView decides
            // whether it runs. It also does not push the model's position or rotation to the new
            // view itself.
            view = MonoSingleton<PoolManager>.Instance.LoadItem<RoamingPointView>(RoamingPointView.PrefabName);
            view.transform.SetParent(this.parent);
            view.controller = this;
            view.model = model;
            view.Init();

            if (view != null)
            {
                (view as RoamingPointView).OnLoadPoint();
            }
        }

        protected override void UnLoadView()
        {
            // Returns early when no view is loaded, so calling it while hidden does nothing.
            if (view == null)
            {
                return;
            }

            (view as RoamingPointView).OnUnLoadPoint();
            MonoSingleton<PoolManager>.Instance.UnLoadItem(view.gameObject);
            view = null;
        }

        public void SetData(RoamingPointBackVO data)
        {
            SetName(data.name);
            // SetHeight reads model.position, so the resulting position keeps whatever x and z the
            // model holds at that moment.
            SetHeight(data.cameraHeight);
            SetSort(data.no);
            SetNetId(data.id);
            SetCode(data.code);
            SetAudio(data.audioId, data.audioType);
            SetNote(data.note);
            SetIsNoStop(data.isNoStop);
            SetStatus(data.status);
            model.SetLanguage(data.lng);            
        }

        public void SetHeight(int value)
        {
            GetModel<RoamingPointModel>().SetHeight(value);
            // The integer height is scaled by 0.001 into world y, and x and z are kept. For
            // example, cameraHeight 1600 gives y = 1.6, which is then stored in the model and
            // mirrored to the view.
            Vector3 pos = new Vector3(model.position.x, value * 0.001f, model.position.z);
            SetPosition(pos);
        }

        public void SetPosition(Vector3 pos)
        {
            model.SetPosition(pos);
            if (view != null)
            {
                (view as RoamingPointView).SetPosition(pos);
            }
        }

        public void SetRotation(Vector3 rot)
        {
            model.SetRotation(rot);
            if (view != null)
            {
                (view as RoamingPointView).SetRotation(rot);
            }
        }

        public void SetSort(int sort)
        {
            model.SetSort(sort);
            if (view != null)
            {
                (view as RoamingPointView).SetSort(sort);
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

        /// <summary>
        /// Scale reaches the view only and nothing in the model holds it.
        /// </summary>
        public void SetScale(float scale)
        {
            if (view != null)
            {
                (view as RoamingPointView).SetScale(scale);
            }
        }

        public void SetDelay(float delay)
        {
            // Expects the model to be a RoamingPointModel, because GetModel yields null for any
            // other type.
            GetModel<RoamingPointModel>().SetDelay(delay);
        }

        public void SetIsNoStop(int isNoStop)
        {
            GetModel<RoamingPointModel>().SetIsNoStop(isNoStop);
        }
        
        public override void SetDisplayView(bool value)
        {
            // Stores the flag first, then either loads a new pooled view or returns the current
            // one to the pool.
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

        public void SetJumpToNext(bool vlaue)
        {
            model.SetJumpToNext(vlaue);
        }
    }
}
