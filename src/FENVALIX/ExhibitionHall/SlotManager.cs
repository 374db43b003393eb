/*
 * Keeps one process-wide registry of slot controllers keyed by id and builds each controller from
 * its model by reflection. CreateSlotByModel and the Load methods fill the registry, and the
 * Delete methods and ClearAll empty it. Most other methods scan the registry to pick controllers
 * or models by type, parent, space or selection. The SynchronizeServerInfo and UpdateData
 * overloads pass each server record to the controller registered under that record's id.
 * CurrentLayer and the sort-number helpers derive new values from the slots already registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace FENVALIX.ExhibitionHall
{
    public class SlotManager
    {
        private static SlotManager instance;

        public static ExhibitionMode Mode;
        public static SlotManager Instance
        {
            get
            {
                // Created on first access and kept for the rest of the run.
                if (instance == null) instance = new SlotManager();
                return instance;
            }
        }

        public GameObject root
        {
            get
            {
                // The root is cached after the first lookup, and one is created if no object of
                // that name exists. A destroyed root compares equal to null, so it is found or
                // created again.
                if (this.mRoot == null)
                {
                    this.mRoot = GameObject.Find("ExhibitionHallRoot");
                }

                if (this.mRoot == null)
                {
                    this.mRoot = new GameObject("ExhibitionHallRoot");
                }

                return this.mRoot;
            }
        }
        private GameObject mRoot;

        public int CurrentLayer
        {
            get
            {
                // Only raises the stored value to the highest layer among registered models and
                // never lowers it. With layers 2 and 5 registered and a stored 0, it returns 5,
                // and a model built by ASlotModelBase then gets layer 8.
                foreach (var item in slotControllerDic.Values.ToList())
                {
                    if (item.model.layer > this.currentLayer)
                        this.currentLayer = item.model.layer;
                }

                return this.currentLayer;
            }
        }
        int currentLayer = 0;

        /// <summary>
        /// Registry of every live controller. Most queries scan all of its values.
        /// </summary>
        private Dictionary<long, ASlotControllerBase> slotControllerDic = new Dictionary<long, ASlotControllerBase>();

        public SlotManager()
        {

        }

        public void CreateSlotByModel(ASlotModelBase model, Transform parent = null, object args = null)
        {
            // SlotType must match a controller class in this namespace: "Image" resolves
            // FENVALIX.ExhibitionHall.ImageSlotController. An unknown type gives null, and
            // CreateInstance then throws.
            Type type = Type.GetType(string.Format("FENVALIX.ExhibitionHall.{0}SlotController", model.SlotType));
            // The stored layer is set to this model's layer before the duplicate check. It can
            // therefore sit below the registered maximum until CurrentLayer is next read.
            currentLayer = model.layer;
            // A model whose id is already registered is skipped, so loading the same list twice
            // creates nothing new.
            if (slotControllerDic.ContainsKey(model.id))
            {
                return;
            }

            // The controller type needs a constructor that takes the model, the parent transform
            // and args, where the last two may be null.
            var instance = Activator.CreateInstance(type, model, parent, args);

            if (instance == null)
            {
                Debug.LogErrorFormat("Create instance of {0} failed!", type);
                return;
            }
            var ctrl = instance as ASlotControllerBase;
            // Registered under the controller's own id. An instance that is not an
            // ASlotControllerBase is not registered.
            if (ctrl != null) slotControllerDic[ctrl.id] = ctrl;
        }

        public void DeleteSlot(long id)
        {
            if (slotControllerDic.ContainsKey(id))
            {
                // Disposes the controller before removing it; an unknown id is ignored.
                slotControllerDic[id].Dispose();
                slotControllerDic.Remove(id);
            }
        }

        public void DeleteSlotAndAllChildren(long id)
        {
            // Depth first: each descendant linked through model.parentId is deleted before its
            // parent, and the slot itself goes last.
            List<ASlotControllerBase> allChildrenSlot = GetSlotControllersByParentId<ASlotControllerBase>(id);
            foreach (var item in allChildrenSlot)
            {
                DeleteSlotAndAllChildren(item.id);
            }
            DeleteSlot(id);
        }

        public void SwitchBoxCollider<T>(bool value) where T : ASlotControllerBase
        {
            var ntors = GetSlotControllers<T>();
            foreach (var item in ntors)
            {
                item.SetColliderActive(value);
            }
        }

        public List<ASlotModelBase> GetAllSlotModels()
        {
            List<ASlotModelBase> result = new List<ASlotModelBase>();
            foreach (var ctrl in slotControllerDic.Values)
            {
                result.Add(ctrl.model);
            }
            return result;
        }

        public List<ASlotModelBase> GetSlotModels<T>() where T : ASlotControllerBase
        {
            List<ASlotModelBase> result = new List<ASlotModelBase>();
            foreach (var ctrl in slotControllerDic.Values)
            {
                if (ctrl is T)
                {
                    result.Add(ctrl.model);
                }
            }
            return result;
        }

        public List<T> GetSelectedSlots<T>() where T : ASlotControllerBase
        {
            List<T> result = new List<T>();
            foreach (var ctrl in slotControllerDic.Values)
            {
                if (ctrl is T)
                {
                    if (ctrl.GetSelected())
                    {
                        result.Add(ctrl as T);
                    }
                }
            }
            return result;
        }

        public ASlotControllerBase GetSlotController(long id)
        {
            if (slotControllerDic.ContainsKey(id))
            {
                return slotControllerDic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns null both when the id is missing and when the registered controller is not a T.
        /// </summary>
        public T GetSlotController<T>(long id) where T : ASlotControllerBase
        {
            ASlotControllerBase ctrl = null;
            if (slotControllerDic.TryGetValue(id, out ctrl))
            {
                return ctrl as T;
            }
            return null;
        }

        public List<T> GetSlotControllers<T>() where T : ASlotControllerBase
        {
            List<T> result = new List<T>();
            foreach (var item in slotControllerDic)
            {
                if (item.Value is T)
                {
                    result.Add(item.Value as T);
                }
            }

            return result;
        }

        public List<T> GetSlotControllers<T>(long spaceId) where T : ASlotControllerBase
        {
            List<T> result = new List<T>();
            foreach (var item in slotControllerDic)
            {
                if (item.Value is T && item.Value.model.spaceId == spaceId)
                {
                    result.Add(item.Value as T);
                }
            }

            return result;
        }

        /// <summary>
        /// Selects by model type rather than controller type and returns every matching model.
        /// </summary>
        public List<T> GetNeedUpdateSlotModels<T>() where T : ASlotModelBase
        {
            List<T> result = new List<T>();
            foreach (var item in slotControllerDic)
            {
                if (item.Value.model is T)
                {
                    result.Add(item.Value.model as T);
                }
            }
            return result;
        }

        internal void SynchronizeServerInfo(SiteImgListBackVO backVoList)
        {
            foreach (SiteImageBackVO sii in backVoList.records)
            {
                // Records whose id is not registered are skipped. A registered id is expected to
                // belong to a QJImageSlotController.
                if (slotControllerDic.ContainsKey(sii.id))
                {
                    (this.slotControllerDic[sii.id] as QJImageSlotController).SetData(sii);
                }
            }
        }

        internal void SynchronizeServerInfo(CommodityListBackVO backVoList)
        {
            foreach (CommodityBackVO trig in backVoList.records)
            {
                // Same pattern for triggers: only registered ids, each expected to be a
                // TriggerSlotController.
                if (slotControllerDic.ContainsKey(trig.id))
                {
                    (this.slotControllerDic[trig.id] as TriggerSlotController).UpdateServerInfo(trig);
                }
            }
        }


        internal void SynchronizeServerInfo(ElementListBackVO backVoList)
        {

            // Each element record updates every trigger and image controller whose model.elementId
            // matches, so one element can update several slots. The controller lists are rebuilt
            // for each record.
            foreach (ElementBackVO item in backVoList.records)
            {
                //触发信息更新
                foreach (TriggerSlotController ctrl in GetSlotControllers<TriggerSlotController>().ToList().FindAll((c) => { return c.model.elementId == item.id; }))
                {
                    // Only code, name, trigger type and trigger value come from the element; the
                    // remaining arguments are empty strings and 0.
                    ctrl.GetModel<TriggerModel>().UpdateInfo(item.code,item.name,item.triggerType,item.triggerValue,String.Empty,String.Empty,0);
                }
                //图片信息更新
                foreach (QJImageSlotController ctrl in GetSlotControllers<QJImageSlotController>().ToList().FindAll((c) => { return c.model.elementId == item.id; }))
                {
                    ctrl.SetName(item.name);
                    ctrl.SetNote(item.note);
                }
            }
        }

        internal void SynchronizeServerInfo(TextSlotInfoListBackVO backVoList)
        {
            foreach (TextSlotInfoVO item in backVoList.records)
            {
                TextSlotController ctrl = GetSlotController<TextSlotController>(item.id);
                // Ids that are not registered as text slots are skipped.
                if(ctrl == null)
                {
                    continue;
                }
                ctrl.UpdateServerInfo(item);
            }
        }

        public List<T> GetSlotControllersByParentId<T>(long parentId) where T : ASlotControllerBase
        {
            List<T> result = new List<T>();
            foreach (var item in slotControllerDic)
            {
                // Matches only direct children; DeleteSlotAndAllChildren recurses for deeper
                // levels.
                if (item.Value is T && (item.Value.model.parentId == parentId))
                {
                    result.Add(item.Value as T);
                }
            }

            return result;
        }

        public List<ASlotControllerBase> GetSlotsHasSameParentByParentId(long parentId)
        {
            List<ASlotControllerBase> result = new List<ASlotControllerBase>();
            foreach (var item in slotControllerDic)
            {
                // Same as GetSlotControllersByParentId, but for any controller type.
                if (item.Value.model.parentId == parentId)
                {
                    result.Add(item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// 加载区域
        /// </summary>
        /// <param name="spaceList"></param>
        public void LoadSpaceIntoScene(List<ASlotModelBase> spaceList)
        {
            // A null list is ignored. Items are created in list order with no parent transform.
            if (spaceList == null)
            {
                return;
            }
            foreach (var item in spaceList)
            {
                CreateSlotByModel(item);
            }
        }

        public void LoadSlotIntoScene(List<ASlotModelBase> list)
        {
            // Creates slots in a fixed order by model type, so MPanels exist before image slots,
            // and image slots before the QJ images placed in them. Model types not listed below
            // are not loaded.
            if (list == null)
            {
                return;
            }
            //加载子部件
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is SubPartModel; }))
            {
                CreateSlotByModel(item);
            }
            //加载mpanel
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is MPanelModel; }))
            {
                CreateSlotByModel(item);

            }
            //加载墙板
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is WallBoardModel; }))
            {
                CreateSlotByModel(item);

            }
            //加载传统信息图
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is ImageSlotModel; }))
            {
                CreateSlotByModel(item);
            }
            //加载服务图
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is QJImageModel; }).OrderBy((ASlotModelBase model) => { return (model as QJImageModel).sortNum; }).ToList())
            {
                // Service images are created in ascending sortNum order. The cast holds because
                // the filter keeps only QJImageModel items.
                CreateSlotByModel(item);
            }
            //加载文本框
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is TextSlotModel; }))
            {
                CreateSlotByModel(item);
            }
            //加载触发器
            foreach (var item in list.FindAll((ASlotModelBase slot) => { return slot is TriggerModel; }))
            {
                CreateSlotByModel(item);
            }

            foreach (var item in list.FindAll((slot) => slot is VideoSlotModel))
            {
                CreateSlotByModel(item);
            }
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public void ClearAll()
        {
            // Only SpaceSlotController instances are disposed; every other controller is removed
            // from the registry without a Dispose call. The root object and the stored layer are
            // kept.
            foreach (var ctrl in GetSlotControllers<SpaceSlotController>())
            {
                ctrl.Dispose();
            }
            slotControllerDic.Clear();
        }

        /// <summary>
        /// 站点另存为时，清空服务图所有的服务端id，图片id，以及对应的视图图片的服务端id
        /// </summary>
        public void OnSaveAs()
        {
            foreach (var controller in GetSlotControllers<QJImageSlotController>())
            {
                controller.GetModel<QJImageModel>().ClearNetId();
            }
        }

        public int GetNewSiteImgSortNum()
        {
            // The next number is one above the larger of the image count and the highest sortNum.
            // SortNums 1, 2, 7 give max(3, 7) + 1 = 8, and sortNums 0, 0, 0 give max(3, 0) + 1 =
            // 4. With no images the result is 1.
            int result = 1;

            List<QJImageSlotController> allQJImgModelControllerList = this.GetSlotControllers<QJImageSlotController>();
            if (allQJImgModelControllerList.Count == 0)
            {
                return result;
            }
            allQJImgModelControllerList
                = allQJImgModelControllerList.OrderBy((QJImageSlotController img) => { return img.GetModel<QJImageModel>().sortNum; }).ToList();
            result = Mathf.Max(allQJImgModelControllerList.Count,
                allQJImgModelControllerList[allQJImgModelControllerList.Count - 1].GetModel<QJImageModel>().sortNum);
            result++;
            return result;
        }

        public List<TriggerSlotController> GetCommodityByLinkType(long linkType)
        {
            return GetSlotControllers<TriggerSlotController>().FindAll((TriggerSlotController controller) => { return controller.GetModel<TriggerModel>().linkType == linkType; });
        }

        public void UpdateAllTextSlotInfo()
        {
            foreach (TextSlotController controller in GetSlotControllers<TextSlotController>())
            {
                controller.UpdateParentInfo();
            }
        }

        public List<ASlotControllerBase> GetAllSlotBySpaceId(long spaceId)
        {
            List<ASlotControllerBase> result = new List<ASlotControllerBase>();
            foreach (var item in slotControllerDic)
            {
                if (item.Value.model.spaceId == spaceId)
                {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        public void ClearSortId(long _spaceId)
        {
            // Zeroes the sort id of each service image in the space locally, then sends all their
            // ids to the server in one call with no callback. Nothing is sent when the space has
            // none.
            List<long> ids = new List<long>();
            foreach (var ctrl in GetSlotControllers<QJImageSlotController>())
            {
                if (ctrl.model.spaceId == _spaceId)
                {
                    ctrl.SetSortId(0);
                    ids.Add(ctrl.id);
                }
            }
            if (ids.Count > 0)
            {
                NetApiFactory.GetFactor<SiteImgNetApi>().ZeroSpaceImageSortId(ids, null);
            }
        }

        public void UpdateData(SiteImageBackVO backVo)
        {
            QJImageSlotController ctrl = GetSlotController<QJImageSlotController>(backVo.id);
            // Ignored when no controller of the matching type is registered under the record's id.
            if (ctrl == null)
            {
                return;
            }
            ctrl.SetData(backVo);
        }

        public void UpdateData(CommodityBackVO backVo)
        {
            TriggerSlotController ctrl = GetSlotController<TriggerSlotController>(backVo.id);
            if (ctrl == null)
            {
                return;
            }
            ctrl.UpdateServerInfo(backVo);
        }

        public void UpdateData(TextSlotAddBackVO backVo)
        {
            TextSlotController ctrl = GetSlotController<TextSlotController>(backVo.id);
            if (ctrl == null)
            {
                return;
            }
            ctrl.SetData(backVo);
        }

        public int GetNewSortNum<T>() where T : ASlotControllerBase
        {
            // Takes the larger of the slot count and the highest sort, and adds 1 only when the
            // count does not exceed that sort. Sorts 1, 2, 3 give 3 + 1 = 4, while sorts 0, 0 give
            // max(2, 0) = 2 with no increment. An empty set gives 1.
            int result = 1;
            List<ASlotModelBase> allSlotModelList = this.GetSlotModels<T>();
            if (allSlotModelList.Count == 0)
            {
                return result;
            }
            allSlotModelList
                = allSlotModelList.OrderBy((ASlotModelBase slot) => { return slot.sort; }).ToList();
            result = Mathf.Max(allSlotModelList.Count,
                allSlotModelList[allSlotModelList.Count - 1].sort);

            if (allSlotModelList.Count <= allSlotModelList[allSlotModelList.Count - 1].sort)
                result++;
            return result;
        }

        public void DisplayRenender<T>(bool active) where T : ASlotControllerBase
        {
            foreach (var ctrl in GetSlotControllers<T>())
            {
                ctrl.EnabelRender(active);
            }
        }
    }
}
