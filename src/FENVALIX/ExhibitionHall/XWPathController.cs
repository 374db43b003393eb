/*
 * Controller for XW paths, which are built from XW points. Point editing goes to the model, and
 * selection is applied through XWPointController instances in PointManager. Playback runs through
 * a pooled XWPathView that is loaded only while the model's displayView flag is set. Play forces
 * the view on and rebuilds the point model list before starting the view; Pause, UnPause and Stop
 * do nothing without a view. SetData copies a server record, and ClearData resets those fields and
 * releases the view.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// XW路径控制器
    /// </summary>
    public class XWPathController : ABasePathController
    {
        public XWPathController() { }

        public XWPathController(ABasePathModel _model, Transform _parent, object args) : base(_model, _parent, args) { }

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
            // Keeps an existing view instead of fetching a second pooled item.
            if (view != null)
                return;

            view = MonoSingleton<PoolManager>.Instance.LoadItem<XWPathView>(XWPathView.PrefabName);
            view.InitView(this);
        }

        public override void UnLoadView()
        {
            if (view == null)
                return ;
            
            (view as XWPathView).UnLoad();
            // Cleared so the control methods' view checks treat it as unloaded.
            view = null;
        }

        public int PointCount()
        {
            return GetModel<XWPathModel>().PointCount;
        }

        public void UnSelectAllPoint()
        {
            // Every point id on the path must have an XWPointController in PointManager.
            var roamingPointList = GetModel<XWPathModel>().pointList;
            foreach (var pointId in roamingPointList)
            {
                var controller = Singleton<PointManager>.Instance.GetPointController<XWPointController>(pointId);
                controller.UnSelected();
            }
        }

        public void SelectOnePoint(long netId)
        {
            var controller = Singleton<PointManager>.Instance.GetPointController<XWPointController>(netId);
            controller.Selected();
        }

        #region 控制处理
        /// <summary>
        /// 开始播放
        /// </summary>
        public override void Play()
        {
            // SetDisplayView(true) loads a missing view, so the view field is set before Play uses
            // it.
            SetDisplayView(true);
            view = GetView<XWPathView>();
            // Rebuilt from the ids in pointList order each time, so earlier plays leave no stale
            // entries.
            model.pointModelList.Clear();
            foreach (long netId in model.pointList)
            {
                ABasePointModel pointModel = Singleton<PointManager>.Instance.GetPointModel<ABasePointModel>(netId);
                model.pointModelList.Add(pointModel);
            }
            (view as XWPathView).Play();
        }

        public override void Pause()
        {
            if (view != null)
                GetView<XWPathView>().Pause();
        }

        public override void UnPause()
        {
            if (view != null)
                GetView<XWPathView>().UnPause();
        }
        
        public override void Stop()
        {
            if (view != null)
                GetView<XWPathView>().Stop();
        }

        public override void RePlay()
        {
            // Always stops and then plays, unlike Roaming, which restarts only when a view is
            // loaded.
            Stop();
            Play();
        }

        //设置数据
        public void SetData(XWPathBackVO data)
        {
            SetNetId(data.id);
            SetName(data.name);
            // Only audioId is copied here; audioType keeps its previous value.
            model.audioId = data.audioId;
            SetNoStop(data.isNoStop == 1);
            SetNote(data.note);
            // Integer flags from the server are true only when equal to 1.
            SetRepeat(data.isRepeat == 1);
            SetExperienceMode(data.experienceMode);
            model.SetStatus(data.status);
            model.SetLanguage(data.lng);
        }

        public void SetNetId(long netId)
        {
            GetModel<XWPathModel>().SetNetId(netId);
        }

        // 改変基礎信息
        public void SetName(string value)
        {
            GetModel<XWPathModel>().SetName(value);
        }

        public void SetNote(string value)
        {
            GetModel<XWPathModel>().SetNote(value);
        }

        public void SetRepeat(bool value)
        {
            GetModel<XWPathModel>().SetRepeat(value);
        }

        public void SetExperienceMode(int value)
        {
            GetModel<XWPathModel>().SetExperienceMode(value);
        }

        public void SetAudio(long audioId, string audioType)
        {
            GetModel<XWPathModel>().SetAudio(audioId, audioType);
        }


        public override void SetDisplayView(bool value)
        {
            base.SetDisplayView(value);

            // Decides from the flag the base call stored on the model, loading or unloading the
            // view.
            if (model.displayView)
                LoadView();//加载节点
            else
                UnLoadView();
        }

        public override void ClearData()
        {
            // Clears the server-sourced fields to empty values before releasing the view.
            SetNetId(0);
            SetName(string.Empty);
            SetNote(string.Empty);
            SetRepeat(false);
            SetExperienceMode(0);
            model.SetStatus(0);
            model.SetLanguage(string.Empty);
            UnLoadView();
        }
        #endregion
    }
}
