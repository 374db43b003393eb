/*
 * Controls an XW point. Its model is initialised with this controller as a back-reference, and a
 * pooled XWPointView is shown under the parent. Whether the view loads depends on the platform: on
 * Windows only the model's displayView flag counts, while elsewhere the model's display and status
 * fields decide. SetData copies a server record into the model through the setters and, off
 * Windows, may request the view. Setters keep state in the model and mirror it to the view when
 * one is present.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class XWPointController : ABasePointController
    {
        public XWPointController(ABasePointModel model, Transform parent, object args) : base(model, parent, args)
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
            // Off Windows no view is created at construction, and SetData may request one later.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                LoadView();
            }
        }

        public void Selected()
        {
            if (view != null)
            {
                (view as XWPointView).SelectedStatus();
            }
        }

        public void UnSelected()
        {
            if (view != null)
            {
                (view as XWPointView).UnSelectedStatus();
            }
        }

        public override void Dispose()
        {
            model = null;
            view?.DestoryView();
        }

        public override void SetDisplayView(bool value)
        {
            model.SetDisplayView(value);
            if (value)
            {
                // Unloading first returns any current view to the pool, so a repeated
                // SetDisplayView(true) replaces the view instead of loading a second one beside
                // it.
                UnLoadView();
                LoadView();
            }
            else
            {
                UnLoadView();
            }
        }

        protected override void LoadView()
        {
            // Off Windows displayView is not consulted. The point is skipped when it is the
            // manager's zeroXWPointNetId point, when isDisplay is 0, or when status is anything
            // but 1.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                //ios 展厅的有的点整个只会用到一次就不会在切换 不需要显示到界面上
                if (Singleton<PointManager>.Instance.zeroXWPointNetId == model.netId)
                {
                    return;
                }

                if (GetModel<XWPointModel>().isDisplay == 0)
                {
                    return;
                }

                if ((model as XWPointModel).status != 1)
                {
                    return;
                }
            }
            else
            {
                // On Windows displayView alone decides.
                if (!model.displayView)
                {
                    return;
                }
            }

            view = MonoSingleton<PoolManager>.Instance.LoadItem<XWPointView>(XWPointView.PrefabName);
            view.transform.SetParent(this.parent);
            view.controller = this;
            view.model = model;
            view.Init();
            // Reapplying the model's transform after Init moves a reused pooled view to this
            // point.
            SetPosition(model.position);
            SetRotation(model.rotation);

            if (view != null)
            {
                (view as XWPointView).OnLoadPoint();
            }
        }

        protected override void UnLoadView()
        {
            if (view != null)
            {
                (view as XWPointView).OnUnLoadPoint();
                // The view goes back to the pool and the reference is cleared, so later setters
                // touch only the model.
                MonoSingleton<PoolManager>.Instance.UnLoadItem(view.gameObject);
                view = null;
            }
        }

        /// <summary>
        /// Stored on the model so it outlasts the view, and mirrored only to a view that is loaded.
        /// </summary>
        public void SetUsed(bool value)
        {
            (model as XWPointModel).used = value;
            if (view != null)
            {
                (view as XWPointView).SetUsed(value);
            }
        }

        /// <summary>
        /// Effect state goes only to a loaded view and is not kept in the model.
        /// </summary>
        public void SetEffectActive(bool value)
        {
            if (view != null)
            {
                (view as XWPointView).SetEffectActive(value);
            }
        }

        public void SetData(XWPointBackVO data)
        {
            SetNetId(data.id);
            SetStatus(data.status);
            SetName(data.name);
            SetIsNoStop(data.isNoStop);
            SetAudio(data.audioId, data.audioType);
            SetColor(data.color);
            SetNote(data.note);
            SetIsShow(data.isDisplay);
            SetCode(data.code);
            model.lng = data.lng;
            // Off Windows a view is requested when status is 1 or isDisplay is 0, and LoadView
            // then applies its own checks. For example, status 1 with isDisplay 0 passes here, but
            // LoadView returns without a view.
            if (!ExhibitionHallTool.IsWindowsPlatform)
            {
                if (data.status == 1 || data.isDisplay == 0)
                {
                    SetDisplayView(true);
                }
            }
        }

        public void SetCameraHeight(float value)
        {
            GetModel<XWPointModel>().SetCameraHeight(value);
        }

        public void SetPosition(Vector3 pos)
        {
            model.SetPosition(pos);
            if (view != null)
            {
                (view as XWPointView).SetPosition(pos);
            }
        }

        public void SetRotation(Vector3 rot)
        {
            model.SetRotation(rot);
            if (view != null)
            {
                (view as XWPointView).SetRotation(rot);
            }
        }

        /// <summary>
        /// isChangeValue false changes only the view's displayed sort, not the model.
        /// </summary>
        public void SetSort(int sort, bool isChangeValue = true)
        {
            if (isChangeValue)
            {
                model.SetSort(sort);
            }
            
            if (view != null)
            {
                (view as XWPointView).SetSort(sort);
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
            if (view != null)
            {
                (view as XWPointView).SetScale(scale);
            }
        }

        public void SetIsNoStop(int isNoStop)
        {
            GetModel<XWPointModel>().SetIsNoStop(isNoStop);
        }

        public void SetCameraRoutedId(long value)
        {
           GetModel<XWPointModel>().SetCameraRoutedId(value);
        }

        public void SetIsShow(int value)
        {
            GetModel<XWPointModel>().SetIsShow(value);
        }

        public void SetEffectHeight(float value)
        {
            GetModel<XWPointModel>().SetEffectHeight(value);
            // y is the value times 0.001 over the model's x and z, and only the view is moved
            // here, not the model's position. For example, 800 on position (1, 0, 2) shows the
            // view at (1, 0.8, 2).
            var pos = model.position.SetY(value * 0.001f);
            if (view != null)
            {
                (view as XWPointView).SetPosition(pos);
            }
        }

        public void SetColor(string value)
        {
            GetModel<XWPointModel>().SetColor(value);
        }

        public void SetRadius(float value)
        {
            GetModel<XWPointModel>().SetRadius(value);
            // The radius reaches the view only off Windows, and on Windows it stays in the model
            // alone.
            if (view != null && !ExhibitionHallTool.IsWindowsPlatform)
            {
                (view as XWPointView).SetRadius(value);
            }
        }
        
        public void SetDelay(float value)
        {
            model.SetDelay(value);
        }
    }
}
