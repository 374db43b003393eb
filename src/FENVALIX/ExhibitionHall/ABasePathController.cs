/*
 * Base for every path controller: each one wraps a path model and an optional pooled view, and
 * exposes point editing, view loading and play controls that subclasses override. Construction
 * binds the model first and then the view. PathManager stores controllers by the model's netId and
 * drives Play, Pause, UnPause, Stop and RePlay on the current one.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 路径控制器
    /// </summary>
    public abstract class ABasePathController
    {
        public BasePathView view;
        public ABasePathModel model;

        #region 类型/id
        public long netId
        {
            get { return model.netId; }
        }
        #endregion

        /// <summary>
        /// 路径是否可播放
        /// </summary>
        public virtual bool CanPaly
        {
            // By default a path can play only when its model holds at least one point id; a null
            // or empty list makes PathManager.Play refuse it.
            get { return model.pointList != null && model.pointList.Count > 0; }
        }

        /// <summary>
        /// Starts as Stop. Animators and GroupPathController write it, and PathManager reads it to
        /// tell whether a path is still running.
        /// </summary>
        public PathStatus pathStatus = PathStatus.Stop;

        public ABasePathController() { }

        /// <param name="_model">路径数据</param>
        /// <param name="_parent">父物体</param>
        public ABasePathController(ABasePathModel _model, Transform _parent, object args)
        {
            // Model first, then view, so InitView runs on a controller whose model is already set.
            InitModel(_model);
            InitView();
        }

        public virtual void ClearData()
        {
            
        }

        //初始化数据
        public abstract void InitModel(ABasePathModel model);
        //初始化路径UI
        public abstract void InitView();
        public abstract void LoadView();


        public abstract void UnLoadView();


        #region 数据处理
        //添加点
        public abstract void AddPoint(ABasePointModel point);
        //删除节点
        public abstract void DeletePoint(ABasePointModel point);
        #endregion

        public T GetModel<T>() where T : ABasePathModel
        {
            // Uses as, so a model of another type gives null rather than an exception.
            return model as T;
        }

        public T GetView<T>() where T : BasePathView
        {
            return view as T;
        }

        public void SetCameraRig(CameraController.CameraRig cameraRig)
        {
            model.cameraRig=cameraRig;
        }
        public virtual void SetDisplayView(bool value)
        {
            model.SetDisplayView(value);
        }

        #region 控制处理
        /// <summary>
        /// 重新开始
        /// </summary>
        public virtual void RePlay()
        {
        }
        /// <summary>
        /// 开始播放
        /// </summary>
        public virtual void Play()
        {
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public virtual void Pause()
        {
        }

        /// <summary>
        /// 取消暂停
        /// </summary>
        public virtual void UnPause()
        {
        }
        
        public void SetNoStop(bool isNoStop)
        {
            model.isNoStop = isNoStop;
        }
        #endregion
    }
}
