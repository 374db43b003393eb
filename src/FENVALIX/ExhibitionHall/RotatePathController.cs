/*
 * Controller for rotate paths. CanPaly returns true, the pooled RotatePathView is kept only while
 * the model's displayView flag is set, and play controls are forwarded to that view. Setters write
 * straight to the model, and radius, move angle, direction and face-center need a RotatePathModel.
 * SetData copies a server record through those setters, and ClearData resets them and releases the
 * view.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 环绕路径控制器
    /// </summary>
    public class RotatePathController : ABasePathController
    {
        public override bool CanPaly
        {
            // Unlike the base rule, a rotate path needs no point list to play.
            get { return true; }
        }

        public RotatePathController() { }

        public RotatePathController(ABasePathModel _model, Transform _parent, object args) : base(_model, _parent, args) { }

        public override void AddPoint(ABasePointModel point)
        {
            model.AddPoint(point);
        }

        public override void DeletePoint(ABasePointModel pointModel)
        {
            model.DelPoint(pointModel);
        }

        public override void InitModel(ABasePathModel model)
        {
            this.model = model;
            this.model.controller = this;
            this.model.Init();
        }

        public override void InitView()
        {
        }

        public override void LoadView()
        {
            // A loaded view is kept, so repeated calls take nothing more from the pool.
            if (view != null)
                return;

            view = MonoSingleton<PoolManager>.Instance.LoadItem<RotatePathView>(RotatePathView.PrefabName);
            view.InitView(this);
        }

        public override void UnLoadView()
        {
            if (view == null)
                return;
            
            (view as RotatePathView).UnLoad();
            // Cleared so the next LoadView fetches a fresh pooled item.
            view = null;
        }

        #region 控制处理

        /// <summary>
        /// 开始播放
        /// </summary>
        public override void Play()
        {
            // Loads the view before playing, so Play still works after the view was hidden.
            SetDisplayView(true);
            GetView<RotatePathView>()?.Play();
        }
        public override void Pause()
        {
            GetView<RotatePathView>()?.Pause();
        }

        public override void UnPause()
        {
            GetView<RotatePathView>().UnPause();
        }
        public override void Stop()
        {
            GetView<RotatePathView>()?.Stop();
        }

        public override void RePlay()
        {
            // Restarts only with a loaded view, stopping first so the view begins from a stopped
            // state.
            if (GetView<RotatePathView>() != null)
            {
                Stop();
                Play();
            }
        }

        public void SetData(RotatePathBackVO backVo)
        {
            // The id goes straight to the model, because this controller has no SetNetId wrapper.
            model.SetNetId(backVo.id);
            SetName(backVo.name);
            SetNote(backVo.note);
            SetRadius(backVo.radius);
            SetAudio(backVo.audioId, backVo.audioType);
            // Integer flags from the server count as true only when equal to 1.
            SetRepeat(backVo.isRepeat == 1);
            SetExperienceModel(backVo.experienceMode);
            SetNoStop(backVo.isNoStop == 1);
            model.SetStatus(backVo.status);
        }

        public void SetName(string value)
        {
            model.SetName(value);
        }

        public void SetNote(string value)
        {
            model.SetNote(value);
        }

        /// <summary>
        /// Radius and move angle are set through a cast to RotatePathModel, because the base model
        /// type has no such setters.
        /// </summary>
        public void SetRadius(float value)
        {
            (model as RotatePathModel).SetRadius(value);
        }

        public void SetMoveAngle(float value)
        {
            (model as RotatePathModel).SetMoveAngle(value);
        }

        public void SetSpeed(float value)
        {
            model.SetSpeed(value);
        }

        public void SetAudio(long audioId, string audioType)
        {
            model.SetAudio(audioId, audioType);
        }
        public void SetDirection(bool value)
        {
            GetModel<RotatePathModel>().SetDirection(value);
        }

        public void SetRepeat(bool value)
        {
            model.SetRepeat(value);
        }

        public void SetExperienceModel(int value)
        {
            model.SetExperienceMode(value);
        }

        public void SetFaceCenter(bool value)
        {
            GetModel<RotatePathModel>().SetFaceCenter(value);
        }

        public override void SetDisplayView(bool value)
        {
            base.SetDisplayView(value);

            // Loads or unloads according to the flag the base call stored on the model.
            if (model.displayView)
                LoadView();//加载节点
            else
                UnLoadView();
        }

        public override void ClearData()
        {
            // Resets the server-sourced fields to empty values, then releases the view.
            model.SetNetId(0);
            SetName(string.Empty);
            SetNote(string.Empty);
            SetRadius(0);
            SetAudio(0, string.Empty);
            SetRepeat(false);
            SetExperienceModel(0);
            model.SetStatus(0);
            UnLoadView();
        }
        #endregion
    }
}
