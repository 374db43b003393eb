/*
 * Controller for roaming paths. Point editing goes straight to the model, and playback is
 * delegated to a pooled RoamingPathView that exists only while the model's displayView flag is
 * set. Play first forces the view on and rebuilds the model's point model list from its point ids;
 * Pause, UnPause and Stop do nothing when no view is loaded. SetData copies a server record
 * through the individual setters, and ClearData resets fields to empty values and unloads the
 * view.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 漫游路径控制器
    /// </summary>
    public class RoamingPathController : ABasePathController
    {
        public RoamingPathController() { }

        public RoamingPathController(ABasePathModel _model, Transform _parent, object args) : base(_model, _parent, args) { }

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
            // An already loaded view is kept, so repeated LoadView calls do not take another item
            // from the pool.
            if (view != null)
                return;

            view = MonoSingleton<PoolManager>.Instance.LoadItem<RoamingPathView>(RoamingPathView.PrefabName);
            view.InitView(this);
        }

        public override void UnLoadView()
        {
            if (view == null)
                return;
            
            (view as RoamingPathView).UnLoad();
            // Cleared so a later LoadView fetches a fresh item from the pool.
            view = null;
        }

        public int PointCount()
        {
            return GetModel<RoamingPathModel>().PointCount;
        }

        public void UnSelectAllPoint()
        {
            // Each point id on the path must have a RoamingPointController registered in
            // PointManager.
            var roamingPointList = GetModel<RoamingPathModel>().pointList;
            foreach (var pointId in roamingPointList)
            {
                var controller = Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(pointId);
                controller.UnSelected();
            }
        }

        public void SelectOnePoint(long netId)
        {
            var controller = Singleton<PointManager>.Instance.GetPointController<RoamingPointController>(netId);
            controller.Selected();
        }

        #region 控制处理

        /// <summary>
        /// 开始播放
        /// </summary>
        public override void Play()
        {
            // Forces the view on, since playback runs through the view.
            SetDisplayView(true);
            RoamingPathView roamingView = GetView<RoamingPathView>();
            // Cleared and refilled in point id order on each Play, so the list matches the current
            // points with no leftovers from earlier plays.
            model.pointModelList.Clear();
            foreach (long netId in model.pointList)
            {
                ABasePointModel pointModel = Singleton<PointManager>.Instance.GetPointModel<ABasePointModel>(netId);
                model.pointModelList.Add(pointModel);
            }
            if (roamingView != null)
                roamingView.Play();
        }
        public override void Stop()
        {
            GetView<RoamingPathView>()?.Stop();
        }

        public override void Pause()
        {
            GetView<RoamingPathView>()?.Pause();
        }

        public override void UnPause()
        {
            GetView<RoamingPathView>()?.UnPause();
        }

        public override void RePlay()
        {
            // Restarts only when a view is loaded, and Play runs again without a separate Stop.
            if (GetView<RoamingPathView>() != null)
                Play();
        }

        public void SetData(RoamingPathBackVO data)
        {
            SetName(data.name);
            SetNetId(data.id);
            SetHeight(data.cameraHeight);
            SetNote(data.note);
            // The server sends flags as integers, and only 1 counts as true.
            SetRepeat(data.isRepeat == 1);
            SetExperienceMode(data.experienceMode);
            SetAudio(data.audioId, data.audioType);
            SetStatus(data.status);
            SetNoStop(data.isNoStop == 1);
            model.SetLanguage(data.lng);
        }

        public override void SetDisplayView(bool value)
        {
            base.SetDisplayView(value);
    
            // Reads the model's flag after the base call has stored it, loading the view when it
            // is on and unloading it when it is off.
            if (model.displayView)
                LoadView();//加载节点
            else
                UnLoadView();
        }

        public void SetNetId(long netId)
        {
            GetModel<RoamingPathModel>().SetNetId(netId);
        }
        
        public void SetHeight(int value)
        {
            GetModel<RoamingPathModel>().SetHeight(value);
        }

        public void SetSpeed(float value)
        {
            GetModel<RoamingPathModel>().SetSpeed(value);
        }

        public void SetRotateTime(float value)
        {
            GetModel<RoamingPathModel>().SetRoateTime(value);
        }
    
        public void SetName(string value)
        {
            GetModel<RoamingPathModel>().SetName(value);
        }

        public void SetNote(string value)
        {
            GetModel<RoamingPathModel>().SetNote(value);
        }

        public void SetRepeat(bool value)
        {
            GetModel<RoamingPathModel>().SetRepeat(value);
        }

        public void SetExperienceMode(int value)
        {
            GetModel<RoamingPathModel>().SetExperienceMode(value);
        }

        public void SetAudio(long audioId, string audioType)
        {
            GetModel<RoamingPathModel>().SetAudio(audioId, audioType);
        }

        public void SetStatus(int value)
        {
            model.SetStatus(value);
        }

        public override void ClearData()
        {
            // Resets the model to empty values, then releases the view.
            SetName(string.Empty);
            SetNetId(0);
            SetHeight(0);
            SetNote(string.Empty);
            SetRepeat(false);
            SetExperienceMode(0);
            SetAudio(0, string.Empty);
            SetStatus(0);
            model.SetLanguage(string.Empty);
            UnLoadView();
        }
        #endregion
    }
}
