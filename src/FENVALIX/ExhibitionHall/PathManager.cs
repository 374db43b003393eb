/*
 * Singleton registry of every path controller, keyed by its model's netId, plus the one controller
 * currently playing. CreatePath builds a controller by reflection from the model's PathType and
 * stores it. Lookups, model lists and the server-sync methods all read that dictionary, and the
 * sync methods only update controllers already present. Play control goes through currentCtrl:
 * starting a new path stops the running one first, and isPlaying and IsForce report on it.
 * ClearData clears every controller and empties the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENVALIX.CameraController;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 路径管理器
    /// </summary>
    public class PathManager : Singleton<PathManager>
    {
        /// <summary>
        /// Path that Play last started; Stop sets it back to null.
        /// </summary>
        public ABasePathController currentCtrl;

        // 网络ID与控制器对应的字典
        public Dictionary<long, ABasePathController> pathControllerDict = new Dictionary<long, ABasePathController>();

        private GameObject mParent;

        public int Count
        {
            get { return pathControllerDict.Count; }
        }

        public GameObject Parent
        {
            get
            {
                // Looks for a scene object named PathParent and creates one when none exists,
                // caching the result in mParent. Unity's null check also treats a destroyed object
                // as missing, so it is found or created again.
                if (mParent == null)
                    mParent = GameObject.Find("PathParent");
                if (mParent == null)
                    mParent = new GameObject("PathParent");

                return mParent;
            }
        }

        public List<ABasePathModel> modelList
        {
            get { return GetModels<ABasePathModel>(); }
        }

        /// <summary>
        /// 创建路径
        /// </summary>
        /// <param name="model">路径数据</param>
        /// <returns>model对应的控制器</returns>
        public ABasePathController CreatePath(ABasePathModel model, object args = null)
        {
            // The controller class is chosen by name: a PathType of Roaming gives
            // FENVALIX.ExhibitionHall.RoamingPathController. That class must have a constructor
            // taking (ABasePathModel, Transform, object).
            string className = string.Format("FENVALIX.ExhibitionHall.{0}PathController", model.PathType);
            Debug.Log(className);
            Type type = Type.GetType(className);
            object instance = null;
             
            instance = Activator.CreateInstance(type, new object[] { model, Parent.transform, args });

            if (instance == null)
            {
                Debug.LogErrorFormat("Create instance of {0} failed!", type);
                return null;
            }

            ABasePathController controller = instance as ABasePathController;
            if (controller == null)
                return null;

            // The constructor has already bound the model, so netId is readable here; an existing
            // entry with the same netId is replaced.
            pathControllerDict[controller.netId] = controller;

            return controller;
        }

        internal PathType GetPathType(ABasePathController controller)
        {
            if (controller is XWPathController)
                return PathType.XW;
            else if (controller is RoamingPathController)
                return PathType.Roaming;
            else if(controller is RotatePathController)
                return PathType.Rotate;

            Debug.LogError("未知的路径类型");
            // Any other controller type, including GroupPathController, falls through to the
            // enum's default value after an error is logged.
            return default;
        }

        public void SetParentHeight(float value)
        {
        }

        /// <summary>
        /// 获取路径数据
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="netId">ID</param>
        /// <returns></returns>
        public T GetModel<T>(long netId) where T : ABasePathModel
        {
            ABasePathController ctrl;
            if (pathControllerDict.TryGetValue(netId, out ctrl))
            {
                return ctrl.model as T;
            }
            // Returns null when the id is unknown or the stored model is not a T.
            return default(T);
        }


        /// <summary>
        /// 获取所有model
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetModels<T>() where T : ABasePathModel
        {
            List<T> list = new List<T>();
            foreach (KeyValuePair<long, ABasePathController> kv in pathControllerDict)
            {
                // Controllers whose model is not a T are skipped, so GetModels<ABasePathModel>
                // returns every model.
                T model = kv.Value.GetModel<T>();
                if (model != null)
                {
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// 删除路径
        /// </summary>
        /// <param name="netId"></param>
        /// <returns></returns>
        public int DeletePath(long netId)
        {
            if (pathControllerDict.ContainsKey(netId))
            {
                // Only unregisters the controller; it is not stopped or cleared, and the remaining
                // count is returned.
                pathControllerDict.Remove(netId);
            }

            Debug.Log($"PathCount:{pathControllerDict.Count}");
            return pathControllerDict.Count;
        }


        public T GetPathController<T>(long netId) where T : ABasePathController
        {
            ABasePathController path;
            if (pathControllerDict.TryGetValue(netId, out path))
            {
                return path as T;
            }

            return null;
        }

        public List<T> GetPathControllers<T>() where T : ABasePathController
        {
            List<T> list = new List<T>();
            foreach (ABasePathController ctrl in pathControllerDict.Values)
            {
                // This tests the controller's own type, not its model's.
                if (ctrl is T)
                {
                    list.Add(ctrl as T);
                }
            }

            return list;
        }

        //获取所有路径控制器
        public List<ABasePathController> GetAllController()
        {
            return pathControllerDict.Values.ToList<ABasePathController>();
        }

        //获取点附近的路径
        public List<ABasePathController> GetControllerByPointId(long pointNetId)
        {
            // Returns every path whose model's point id list contains the given point id.
            return pathControllerDict.Values.ToList().FindAll(path => path.model.pointList.Contains(pointNetId)); 
        }

        /// <summary>
        /// 获取路径控制器下标
        /// </summary>
        /// <param name="netId"></param>
        /// <returns></returns>
        public int GetPathIndex(long netId)
        {
            // The index is the position in the dictionary's enumeration order. An id that is not
            // found also returns 0, the same as the first path.
            int index = 0;
            foreach (ABasePathController ctrl in pathControllerDict.Values)
            {
                if (netId == ctrl.model.netId)
                {
                    return index;
                }

                index++;
            }
            return 0;
        }

        public void ClearData()
        {
            // Each controller clears its own data before the registry is emptied.
            foreach (ABasePathController ctrl in pathControllerDict.Values)
            {
                ctrl.ClearData();
            }
            pathControllerDict.Clear();
        }

        public void UpdateData(ABasePathController pathCtrl, RoamingPathBackVO path)
        {
            // Only Roaming controllers are updated; any other controller type is ignored.
            if (pathCtrl is RoamingPathController)
            {
                (pathCtrl as RoamingPathController).SetAudio(path.audioId, path.audioType);
                (pathCtrl as RoamingPathController).SetExperienceMode(path.experienceMode);
                (pathCtrl as RoamingPathController).SetHeight(path.cameraHeight);
                (pathCtrl as RoamingPathController).SetName(path.name);
                (pathCtrl as RoamingPathController).SetNote(path.note);
                (pathCtrl as RoamingPathController).SetRepeat(path.isRepeat == 1);
                (pathCtrl as RoamingPathController).SetRotateTime(path.rotateTime);
                (pathCtrl as RoamingPathController).SetSpeed(path.speed);
            }
        }

        /// <summary>
        /// 修改XW路径部分数据
        /// </summary>
        /// <param name="pathCtrl"></param>
        /// <param name="path"></param>
        public void UpdateXWPath(ABasePathController pathCtrl, XWPathBackVO path)
        {
            UnityEngine.Debug.Log("UpdateXWPath");
            (pathCtrl as XWPathController).SetExperienceMode(path.experienceMode);
            (pathCtrl as XWPathController).SetRepeat(path.isRepeat== 1);
            (pathCtrl as XWPathController).SetName(path.name);
            (pathCtrl as XWPathController).SetNote(path.note);
        }

        public void AddPoint(long pathNetId, ABasePointModel point)
        {
            GetPathController<ABasePathController>(pathNetId).AddPoint(point);
        }

        public void LoadIntoScene(List<ABasePathModel> list, CameraRig cameraRig)
        {
            foreach (var pathModel in list)
            {
                // Each model gets a new controller registered under its netId, then the shared
                // camera rig is attached to that model.
                CreatePath(pathModel).SetCameraRig(cameraRig);
            }
        }

        //清空ID 
        public void ClearNetId()
        {
            foreach (var path in modelList)
            {
                // Every model loses its server id and is flagged for upload.
                path.SetNetId(0);

                path.isNeedUpload = true;
            }
        }

        //同步服务器数据
        internal void SynchronizeServerInfo(RoamingPathListBackVO backVoList)
        {
            // Records are matched by id, and records with no registered controller are skipped.
            foreach (var backVo in backVoList.records)
            {
                ABasePathController ctrl;
                if (pathControllerDict.TryGetValue(backVo.id, out ctrl))
                {
                    (ctrl as RoamingPathController).SetData(backVo);
                }
            }
        }

        internal void SynchronizeServerInfo(XWPathListBackVO backVoList)
        {
            foreach (var backVo in backVoList.records)
            {
                ABasePathController ctrl;
                if (pathControllerDict.TryGetValue(backVo.id, out ctrl))
                {
                    (ctrl as XWPathController).SetData(backVo);
                }
            }
        }

        internal void SynchronizeServerInfo(RotatePathListBackVO backVoList)
        {
            foreach (var backVo in backVoList.records)
            {
                ABasePathController ctrl;
                if (pathControllerDict.TryGetValue(backVo.id, out ctrl))
                {
                    (ctrl as RotatePathController).SetData(backVo);
                }
            }
        }

        public void SynchronizeServerInfo(GroupPathListBackVO backVoList)
        {
            foreach (var backVo in backVoList.records)
            {
                ABasePathController ctrl;
                if (pathControllerDict.TryGetValue(backVo.id, out ctrl))
                {
                    (ctrl as GroupPathController).SetData(backVo);
                }
            }
        }

        public int GetNewSortNum<T>() where T : ABasePathController
        {
            // The next sort number for controllers of type T is the larger of their count and
            // their highest sort, plus one, or 1 when there are none.
            int newSort = 1;
            var list = GetPathControllers<T>();
            if (list.Count > 0)
            {
                list = list.OrderBy((slot) =>
                {
                    return slot.model.sort;
                }).ToList();
                // Example: sorts 1, 2 and 5 give max(3, 5) + 1 = 6; sorts 0 and 0 give max(2, 0) +
                // 1 = 3.
                newSort = Mathf.Max(list.Count, list[list.Count - 1].model.sort);
                newSort++;
            }

            return newSort;
        }

        //路径是否正在播放
        public bool isPlaying
        {
            get
            {
                if (currentCtrl == null)
                    return false;
                // Paused counts as playing; only a Stop status or no current path gives false.
                return currentCtrl.pathStatus != PathStatus.Stop;
            }
        }

        //当前播放路径是否强制体验
        public bool IsForce
        {
            get
            {
                if (currentCtrl == null)
                    return false;

                // Only a path in Play status can be forced, so a paused path returns false.
                if (currentCtrl.pathStatus == PathStatus.Play)
                {
                    if (currentCtrl is GroupPathController)
                    {
                        return (currentCtrl as GroupPathController).IsForce;
                    }
                    else
                    {
                        return currentCtrl.model.experienceMode == 2;
                    }
                }

                return false;
            }
        }
        #region 播放控制

        public void Play(ABasePathController ctrl)
        {
            if (ctrl == null)
                return;

            // Unplayable paths are rejected before the running path is touched, so a refused
            // request leaves that path playing.
            if (!ctrl.CanPaly)
                return;

            if (currentCtrl != null && currentCtrl.pathStatus != PathStatus.Stop)
            {
                // Stops the previous path so that only one path at a time is active through this
                // manager.
                currentCtrl.Stop();
            }

            currentCtrl = ctrl;
            currentCtrl.Play();
        }

        public void Stop()
        {
            if (currentCtrl != null)
            {
                currentCtrl.Stop();
                currentCtrl = null;
            }
        }

        /// <summary>
        /// Pause and UnPause forward to the current path and keep it as currentCtrl.
        /// </summary>
        public void Pause()
        {
            if (currentCtrl != null)
            {
                currentCtrl.Pause();
            }
        }

        public void UnPause()
        {
            if (currentCtrl != null)
            {
                currentCtrl.UnPause();
            }
        }
        
        public void RePlay()
        {
            if (currentCtrl == null)
                return;

            // Stops before RePlay, so the path restarts from a stopped state.
            currentCtrl.Stop();
            currentCtrl.RePlay();
        }
#endregion
    }
}
