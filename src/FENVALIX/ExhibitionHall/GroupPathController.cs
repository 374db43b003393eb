/*
 * Plays a group of paths one after another. Each child is looked up by routeId through PathManager
 * and played, and the group moves on when BasePathAnimator's completion notification arrives.
 * curPlayIndex and curPlayPathCtrl hold the position in the sequence. The listener is added before
 * each child starts and removed on each completion and on Stop. When the last child finishes, the
 * group resets its index and broadcasts its own group-complete notification. Point editing and
 * view unloading do nothing here.
 */
namespace FENVALIX.ExhibitionHall
{
    public class GroupPathController : ABasePathController
    {
        private GroupPathModel selfModel { get { return GetModel<GroupPathModel>(); } }

        public override bool CanPaly
        {
            get
            {
                // Playable only when there is at least one child and every child controller
                // reports CanPaly; a null or empty child list returns false at once.
                bool result = selfModel.childList != null && selfModel.childList.Count != 0;
                if (!result)
                {
                    return result;
                }
                foreach (var child in selfModel.childList)
                {
                    // Children are resolved by routeId in PathManager, so they must be registered
                    // there before the group is checked.
                    result = result && Singleton<PathManager>.Instance.GetPathController<ABasePathController>(child.routeId).CanPaly;
                }

                return result;
            }
        }

        public long id
        {
            get { return model.netId; }
        }

        public bool IsForce
        {
            get
            {
                // True only while a child is current and that child's model has experienceMode 2.
                // PathManager.IsForce asks this for groups instead of reading the group's own
                // model.
                return curPlayPathCtrl != null && curPlayPathCtrl.model.experienceMode == 2;
            }
        }


        public GroupPathController() { }

        public GroupPathController(ABasePathModel _model, UnityEngine.Transform _parent, object args) : base(_model, _parent, args) { }

        public void AddPath(GroupPathChildBackVO backVo)
        {
            GetModel<GroupPathModel>().AddPath(backVo);
        }

        public void DeletePath(GroupPathChildBackVO backVo)
        {
            GetModel<GroupPathModel>().DelPath(backVo);
        }

        public override void AddPoint(ABasePointModel point)
        {
        }

        public override void DeletePoint(ABasePointModel point)
        {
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
            if (view != null)
                return;

            view = MonoSingleton<PoolManager>.Instance.LoadItem<GroupPathView>(GroupPathView.PrefabName);
            view.InitView(this);
        }

        public override void UnLoadView()
        {
        }

        #region 控制处理
        //当前播放路径index
        private int curPlayIndex = 0;
        /// <summary>
        /// Controller of the child now playing. It is null before Play, after Stop, and after the
        /// last child completes.
        /// </summary>
        private ABasePathController curPlayPathCtrl;

        /// <summary>
        /// 播放下一个路径
        /// </summary>
        private void PlayNextChildPath()
        {
            // Subscribed before the child starts, so a completion raised during the child's Play
            // still reaches OnAnimComplete.
            Register();

            curPlayPathCtrl = Singleton<PathManager>.Instance.GetPathController<ABasePathController>(selfModel.childList[curPlayIndex].routeId);
            curPlayPathCtrl.Play();
            pathStatus = PathStatus.Pause;
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        public override void Play()
        {
            curPlayIndex = 0;
            PlayNextChildPath();
        }
        
        public override void Pause()
        {
            curPlayPathCtrl?.Pause();
            pathStatus = PathStatus.Pause;
        }

        public override void UnPause()
        {
            // Like Pause, this skips the child when none is playing.
            base.UnPause();
            curPlayPathCtrl?.UnPause();
            pathStatus = PathStatus.Play;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public override void Stop()
        {
            // Unsubscribes so that no later completion notification advances the sequence after
            // the group is stopped.
            UnRegister();
            curPlayPathCtrl?.Stop();
            pathStatus = PathStatus.Stop;
            curPlayPathCtrl = null;
        }

        /// <summary>
        /// 重新播放
        /// </summary>
        public override void RePlay()
        {
            Stop();
            Play();
        }

        /// <summary>
        /// 注册监听
        /// </summary>
        private void Register()
        {
            DebugHelper.Log("注册监听");
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
        }

        /// <summary>
        /// 取消注册
        /// </summary>
        private void UnRegister()
        {
            DebugHelper.Log("取消注册");
            NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, OnAnimComplete);
        }

        //动画播放完成回调
        public void OnAnimComplete(object data)
        {
            // Any ANIM_ON_COMPLETE_EVENT advances the group and its data is ignored. The listener
            // is removed here and re-added by PlayNextChildPath for the next child.
            UnRegister();
            curPlayIndex++;
            DebugHelper.Log($"OnAnimComplete:{curPlayIndex}/{selfModel.childList.Count}");
            // Example: with three children, the third completion raises curPlayIndex to 3, which
            // equals Count. The index then resets to 0, the current child is cleared, and the
            // group-complete notification is sent instead of another child starting.
            if (curPlayIndex >= selfModel.childList.Count)
            {
                curPlayIndex = 0;
                curPlayPathCtrl = null;
                NotificationCenter.Instance.SendNotification(BasePathAnimator.ANIM_ON_GROUP_COMPLETE_EVENT, null);
                return;
            }
            PlayNextChildPath();
        }

        //设置数据
        internal void SetData(GroupPathBackVO item)
        {
            // Copies the server record onto the group model field by field; the cast assumes this
            // controller holds a GroupPathModel.
            GroupPathModel model = this.model as GroupPathModel;

            model.netId = item.id;
            model.sceneSiteId = item.sceneSiteId;
            model.name = item.name;
            model.code = item.code;
            model.lng = item.lng;
            model.note = item.note;
            model.status = item.status;
            model.pauseTime = item.pauseTime;
            model.isNoStop = item.isNoStop;
        }

        public override void ClearData()
        {
            GroupPathModel model = this.model as GroupPathModel;
            model.netId = 0;
            model.sceneSiteId = 0;
            model.name = string.Empty;
            model.code = string.Empty;
            model.lng = string.Empty;
            model.note = string.Empty;
            model.status = 0;
            model.pauseTime = 0;
            model.isNoStop = 0;
            UnLoadView();
        }
        #endregion
    }
}
