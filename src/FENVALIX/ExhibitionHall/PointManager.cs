/*
 * Keeps a registry of the point controllers in the scene, keyed by netId, with helpers to create,
 * delete, look up, re-sort and sync them from the server. LoadIntoScene records the protected XW
 * point id and calls CreatePoint for each model. CreatePoint builds the controller by reflection
 * from the model's PointType and stores it in pointDict, which the other methods read. Server
 * records are applied by matching their id against the dictionary keys or the models' netId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class PointManager : Singleton<PointManager>
    {
        /// <summary>
        /// DeletePoint refuses to remove this netId, including when DeletePointByPathId reaches it.
        /// LoadIntoScene sets it.
        /// </summary>
        public long zeroXWPointNetId;

        private GameObject mParent;

        /// <summary>
        /// Keyed by the netId the controller had when CreatePoint ran. ClearNetId resets model ids
        /// but leaves these keys unchanged.
        /// </summary>
        public Dictionary<long, ABasePointController> pointDict = new Dictionary<long, ABasePointController>();

        /// <summary>
        /// Asks each controller for its model as T and keeps the non-null results, in dictionary
        /// enumeration order.
        /// </summary>
        public List<T> GetModelList<T>() where T : ABasePointModel
        {
            var list = new List<T>();
            foreach (var item in pointDict)
            {
                var slot = item.Value.GetModel<T>();
                if (slot != null) list.Add(slot);
            }

            return list;
        }

        public GameObject Parent
        {
            get
            {
                // Unity's == null is also true for a destroyed object, so after the parent is
                // destroyed it is looked up by name again, or created.
                if (mParent == null) mParent = GameObject.Find("PointParent");
                if (mParent == null) mParent = new GameObject("PointParent");

                return mParent;
            }
        }

        public void ClearData()
        {
            pointDict.Clear();
        }

        /// <summary>
        /// The controller type is found by name, e.g. PointType "XW" gives
        /// "FENVALIX.ExhibitionHall.XWPointController"; that type needs a constructor taking
        /// (model, Transform, args).
        /// </summary>
        public ABasePointController CreatePoint(ABasePointModel model, object args = null)
        {
            var typeString = string.Format("FENVALIX.ExhibitionHall.{0}PointController", model.PointType);
            Debug.Log(typeString);
            // Type.GetType with a namespace-qualified name searches only the calling assembly and
            // the core library, so the controller class must live in this assembly.
            var type = Type.GetType(typeString);
            var obj = Activator.CreateInstance(type, model, Parent.transform, args);
            if (obj == null)
            {
                Debug.LogErrorFormat("Create instance of {0} failed!", type);
                return null;
            }

            var controller = obj as ABasePointController;
            if (controller == null) return null;

            // Indexer assignment replaces any controller already stored under the same netId
            // instead of throwing, as Add would.
            pointDict[controller.netId] = controller;
            return controller;
        }

        public void DeletePoint(long netId)
        {
            if (netId == zeroXWPointNetId)
                return;

            if (pointDict.ContainsKey(netId))
            {
                pointDict[netId].Dispose();
                pointDict.Remove(netId);
            }
        }

        public void DeletePointByPathId(long parentNetId)
        {
            // Ids are collected first, because removing entries while enumerating pointDict.Values
            // would throw an InvalidOperationException.
            var deleteList = new List<long>();
            foreach (var item in pointDict.Values)
            {
                if (item.model.parentNetId == parentNetId) deleteList.Add(item.netId);
            }

            foreach (var item in deleteList)
            {
                DeletePoint(item);
            }
        }


        internal Vector3 GetXWPos(XWPointModel model, int floorHeight)
        {
            // cameraHeight is in millimetres, so 1600 gives a y of 1.6, with x and z taken from
            // the model's position.
            return model.position.SetY(model.cameraHeight * 0.001f);
        }

        public void SortXWPoint()
        {
            // Renumbers XW controllers 0, 1, 2, ... in dictionary enumeration order, not by their
            // current sort.
            var list = GetPointControllers<XWPointController>();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetSort(i, true);
            }
        }

        public void SortRomingPointByParentId(List<long> pointList)
        {
            // Sort numbers start at 1, so ids [12, 7, 30] get 1, 2 and 3. Every id must belong to
            // a registered RoamingPointController, because the lookup result is used without a
            // null check.
            for (int i = 0; i < pointList.Count; i++)
            {
                GetPointController<RoamingPointController>(pointList[i]).SetSort(i + 1);
            }
        }

        public T GetPointController<T>(long netId) where T : ABasePointController
        {
            ABasePointController controller;

            if (pointDict.TryGetValue(netId, out controller))
            {
                return controller as T;
            }

            return null;
        }

        public List<T> GetPointControllers<T>() where T : ABasePointController
        {
            List<T> controllerList = new List<T>();
            foreach (var item in pointDict)
            {
                if (item.Value is T)
                    controllerList.Add(item.Value as T);
            }

            return controllerList;
        }

        public T GetPointModel<T>(long netId) where T : ABasePointModel
        {
            // Logs an error only when no controller has this id. Otherwise it returns
            // GetModel<T>'s result without logging.
            var controller = GetPointController<ABasePointController>(netId);
            if (controller != null) return controller.GetModel<T>();
            Debug.LogError(string.Format("PointModel 不存在netId:{0}", netId));
            return null;
        }

        /// <summary>
        ///  通过类型拿到该组数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<ABasePointController> GetPointModels<T>() where T : ABasePointController
        {
            var modelList = new List<ABasePointController>();
            foreach (var item in pointDict)
            {
                if (item.Value is T)
                    modelList.Add(item.Value);
            }

            return modelList;
        }

        public List<T> GetModels<T>() where T : ABasePointModel
        {
            List<T> modelList = new List<T>();
            foreach (var item in pointDict)
            {
                if (item.Value.model is T)
                    modelList.Add(item.Value.model as T);
            }

            return modelList;
        }

        public int GetXWPointIndexById(long id)
        {
            var list = GetModelList<XWPointModel>();
            // Returns the position in GetModelList order, or -1 when no XW model has this id.
            // IndexOf of the null Find result matches nothing, because that list holds no nulls.
            var model = list.Find(p => p.netId == id);
            return list.IndexOf(model);
        }

        public void UpdateData(RoamingPointBackVO backVo)
        {
            var controller = GetPointController<RoamingPointController>(backVo.id);
            // Records for ids that are not registered, or that belong to another controller type,
            // are ignored.
            if (controller == null)
                return;
            controller.SetData(backVo);
        }


        public void UpdateData(XWPointBackVO backVo)
        {
            var controller = GetPointController<XWPointController>(backVo.id);
            if (controller == null)
                return;
            controller.SetData(backVo);
        }

        public void UpdateData(XWPointListBackVO pointList)
        {
            var list = GetPointControllers<XWPointController>();

            // Each record updates the first XW controller whose model.netId matches. Records
            // without a match are skipped.
            foreach (var backVo in pointList.records)
            {
                foreach (var controller in list)
                {
                    if (backVo.id == controller.model.netId)
                    {
                        controller.SetData(backVo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 同步服务器数据-->修改漫游路线点
        /// </summary>
        /// <param name="backVoList"></param>
        internal void SynchronizeServerInfo(RoamingPointListBackVO backVoList)
        {
            foreach (var backVo in backVoList.records)
            {
                ABasePointController controller;
                // Ids missing from pointDict are skipped. A found controller is cast with as, so
                // its id must belong to a RoamingPointController.
                if (pointDict.TryGetValue(backVo.id, out controller))
                {
                    (controller as RoamingPointController).SetData(backVo);
                }
            }
        }

        /// <summary>
        /// 同步服务器数据-->修改相位点
        /// </summary>
        /// <param name="backVoList"></param>
        internal void SynchronizeServerInfo(XWPointListBackVO backVoList)
        {
            foreach (var backVo in backVoList.records)
            {
                ABasePointController controller;
                if (pointDict.TryGetValue(backVo.id, out controller))
                {
                    (controller as XWPointController).SetData(backVo);
                }
            }
        }

        public void LoadIntoScene(List<ABasePointModel> list, long zeroXWPointNetId)
        {
            // Stores the protected id before creating points. pointDict is not cleared first, so
            // existing entries stay unless a new controller has the same netId.
            Instance.zeroXWPointNetId = zeroXWPointNetId;
            foreach (var item in list)
            {
                CreatePoint(item);
            }
        }

        public void ClearNetId()
        {
            // Every model gets netId 0 and isNeedUpload true, while the pointDict keys keep the
            // old ids.
            var list = GetModelList<ABasePointModel>();

            foreach (var model in list)
            {
                model.SetNetId(0);
                model.isNeedUpload = true;
            }
        }

        public int GetNewSortNum<T>() where T : ABasePointController
        {
            // For sorts {1,2,3}, max(3,3)=3 and 3<=3 adds 1, giving 4. Sorts {0,1,2} give
            // max(3,2)=3 with no increment. Sorts {1,5} give 6. With no controllers of type T the
            // result is 0.
            var curSort = 0;
            var modelList = GetPointModels<T>();
            if (modelList.Count > 0)
            {
                modelList = (from m in modelList
                             orderby m.model.sort
                             select m).ToList();
                curSort = Mathf.Max(modelList.Count, modelList[modelList.Count - 1].model.sort);
                if (modelList.Count <= modelList[modelList.Count - 1].model.sort)
                {
                    curSort += 1;
                }
            }

            return curSort;
        }
    }
}
