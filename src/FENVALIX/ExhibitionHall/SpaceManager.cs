/*
 * Lazily created singleton giving access to the space slot controllers stored in SlotManager. It
 * handles lookup by id or position, showing and hiding views, and editing model flags such as
 * default, mouse-wheel and zero-space. Its only own state is allSpaceBounds, a box around all
 * spaces: it is rebuilt from every model's bounds when a space is removed, grown by
 * AppendSpaceBounds and reset by ClearData. Adding or removing a space raises OnDataInited, and
 * removal also posts REMOVE_SPACE_EVENT with the space id through NotificationCenter. Model edits
 * here stay local, since this class sends nothing to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using FENVALIX.ExhibitionHall;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 同步加载场景管理类
    /// </summary>
    public sealed class SpaceManager
    {
        private static SpaceManager instance;
        public class SpaceTypeName
        {
            public const string CATEGORY = "分类";
            public const string EXHIBITION = "展示";
            public const string SEARCH = "搜索";
            public const string COLLECTION = "收藏";
            public const string FENLERIO = "暇逛";
            public const string SPACE360 = "360";
        }

        //记录名字为 移除展馆 的事件
        public const string REMOVE_SPACE_EVENT = "remove_space_event";

        /// <summary>
        /// spaceType value meaning no type chosen. GetSpaceType returns it for unknown ids, and
        /// GetFirstSpaceControllerWithoutType searches for it.
        /// </summary>
        public const long SPACE_TYPE_UNSELECTED = 0;

        //所有单个展馆包围盒信息
        private Bounds allSpaceBounds;

        //成功拉取展馆信息
        public System.Action OnDataInited;

        /// <summary>
        /// 展馆名称被编辑
        /// </summary>
        public System.Action<long, string> OnChangeSpaceName;

        public static SpaceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SpaceManager();
                }
                return instance;
            }
        }
        /// <summary>
        /// 成功在服务器上创建一个展馆后调用
        /// </summary>
        /// <param name="_spaceId"></param>
        public void OnSpaceAdded(long _spaceId)
        {
            // Unlike removal, this leaves allSpaceBounds alone; AppendSpaceBounds is what grows
            // it.
            OnDataInited?.Invoke();
        }

        /// <summary>
        /// 成功在服务器上移除一个展馆后调用
        /// </summary>
        /// <param name="_spaceId"></param>
        public void OnSpaceRemoved(long _spaceId)
        {
            List<SpaceSlotController> controllers = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            // Recomputed from scratch because a box cannot be shrunk by taking a part away. The
            // removed space must already be gone from SlotManager, or it stays inside the box.
            allSpaceBounds = GetSpaceInfoCombineBounds(controllers);
            OnDataInited?.Invoke();
            // OnDataInited listeners run first, and then the notification carries the removed id.
            NotificationCenter.Instance.SendNotification(REMOVE_SPACE_EVENT, _spaceId);
        }

        /// <summary>
        /// 同步服务器展馆信息
        /// </summary>
        /// <param name="spaceBackVoList"></param>
        public void SynchronizeServerInfo(SpaceListBackVO spaceBackVoList)
        {
            // Server records with no local controller are ignored.
            foreach (var item in spaceBackVoList.records)
            {
                SpaceSlotController info = SlotManager.Instance.GetSlotController<SpaceSlotController>(item.id);
                info?.UpdateServerInfo(item);
            }
        }

        private Bounds GetSpaceInfoCombineBounds(List<SpaceSlotController> combineSpaceControllers)
        {
            // Starts from the first box instead of a default one, because a default Bounds is a
            // zero-size box at the origin and encapsulating into it would always pull in the
            // origin. An empty list returns that zero box.
            Bounds combineBounds = new Bounds();
            bool isSet = false;
            foreach (var _spaceInfo in combineSpaceControllers)
            {
                if (isSet == false)
                {
                    combineBounds = _spaceInfo.GetModel<SpaceSlotModel>().bounds;
                    isSet = true;
                }
                else
                {
                    combineBounds.Encapsulate(_spaceInfo.GetModel<SpaceSlotModel>().bounds);
                }
            }
            return combineBounds;
        }

        /// <summary>
        /// Returns a zero-size box at the origin when the object has no renderers.
        /// </summary>
        public Bounds CalculateSpaceBounds(GameObject spaceObj)
        {
            Bounds spaceBounds = new Bounds();

            bool isSet = false;
            // GetComponentsInChildren includes the object itself and, by default, only active
            // children; renderer bounds are in world space. The same first-box approach as above
            // applies.
            var renders = spaceObj.GetComponentsInChildren<Renderer>();
            foreach (var r in renders)
            {
                if (isSet == false)
                {
                    spaceBounds = r.bounds;
                    isSet = true;
                }
                else
                {
                    spaceBounds.Encapsulate(r.bounds);
                }
            }
            return spaceBounds;
        }

        public List<SpaceSlotModel> GetAllSpaceModel()
        {
            // Controllers whose model is not a SpaceSlotModel become null entries in the list.
            return SlotManager.Instance.GetSlotModels<SpaceSlotController>().ConvertAll<SpaceSlotModel>(delegate (ASlotModelBase t) { return t as SpaceSlotModel; });
        }

        public void ShowAllSpaceView()
        {
            var infos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            foreach (var info in infos)
            {
                info.ShowView();
            }
        }

        public void HideAllSpaceView()
        {
            var infos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            foreach (var info in infos)
            {
                info.HideView();
            }
        }

        public int GetSpaceCount()
        {
            return SlotManager.Instance.GetSlotControllers<SpaceSlotController>().Count;
        }

        public SpaceSlotController GetSpaceCtrlById(long netId)
        {
            return SlotManager.Instance.GetSlotController<SpaceSlotController>(netId);
        }

        public void AppendSpaceBounds(Bounds spaceBounds)
        {
            // Encapsulate only grows the box; if allSpaceBounds is still the default zero box, the
            // origin stays inside the result.
            allSpaceBounds.Encapsulate(spaceBounds);
        }

        public Bounds GetAllSpaceBounds()
        {
            return allSpaceBounds;
        }

        public Dictionary<long, Bounds> GetAllSingleSpaceBounds()
        {
            Dictionary<long, Bounds> result = new Dictionary<long, Bounds>();
            var infos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            foreach (var info in infos)
            {
                // Dictionary.Add throws if two controllers share an id.
                result.Add(info.id, info.GetModel<SpaceSlotModel>().bounds);
            }
            return result;
        }

        public bool GetCameraPosInSpace(long _spaceNetId, out Vector3 _posInSpace)
        {
            _posInSpace = Vector3.zero;
            var info = SlotManager.Instance.GetSlotController<SpaceSlotController>(_spaceNetId);
            if (info == null)
            {
                return false;
            }
            var model = info.GetModel<SpaceSlotModel>();
            //调用此方法前，必须验证当前摄像机所在的空间netId = _spaceNetId
            _posInSpace = new Vector3(model.bounds.center.x, model.bounds.min.y + ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeHeight * 0.001f, model.bounds.center.z);
            return true;
        }

        public long FindSpaceIdContainsPosition(Vector3 pos)
        {
            var infos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            // Returns the first space, in SlotManager's order, whose box contains the point.
            // Overlapping spaces resolve to whichever comes first, and 0 means none.
            foreach (var info in infos)
            {
                if (info.GetModel<SpaceSlotModel>().bounds.Contains(pos))
                {
                    return info.GetModel<SpaceSlotModel>().id;
                }
            }
            return 0;
        }

        public SpaceSlotController GetSpaceInfoContainsPosition(Vector3 pos)
        {
            long id = FindSpaceIdContainsPosition(pos);
            // 0 doubles as 'not found', so a space whose id is 0 is never returned here.
            if (id == 0)
            {
                return null;
            }
            return SlotManager.Instance.GetSlotController<SpaceSlotController>(id);
        }

        public long GetSpaceType(long spaceId)
        {
            SpaceSlotController controller = SlotManager.Instance.GetSlotController<SpaceSlotController>(spaceId);
            if (controller != null)
            {
                return controller.GetModel<SpaceSlotModel>().spaceType;
            }
            return SPACE_TYPE_UNSELECTED;
        }

        public void ClearData()
        {
            // Resets the union box and hides the views; the controllers themselves stay in
            // SlotManager.
            allSpaceBounds = new Bounds();
            HideAllSpaceView();
        }

        /// <summary>
        /// 设置 当前展馆  对 在其同类型展馆场景上显示  是否为默认
        /// </summary>
        /// <param name="spaceId"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public bool SetSpaceToDefault(long spaceId, bool isDefault)
        {
            SpaceSlotController controller = SlotManager.Instance.GetSlotController<SpaceSlotController>(spaceId);
            if (controller == null)
            {
                return false;
            }
            var model = controller.GetModel<SpaceSlotModel>();
            if (isDefault == true)
            {
                // Find returns the first space of the same type already flagged default, which may
                // be this space itself. It is cleared before this model is flagged, so one default
                // per type remains when there was at most one before.
                var otherController = SlotManager.Instance.GetSlotControllers<SpaceSlotController>().Find(t => t.GetModel<SpaceSlotModel>().spaceType == model.spaceType && t.GetModel<SpaceSlotModel>().isDefult == 1);
                //当其他空间产品存在为默认 将他们更新
                if (otherController != null)
                {
                    otherController.GetModel<SpaceSlotModel>().isDefult = 0;
                }
                model.isDefult = 1;
            }
            else model.isDefult = 0;
            return true;
        }

        public bool SetSpaceAllowMouseWheel(long spaceId, bool isAllow)
        {
            SpaceSlotController controller = SlotManager.Instance.GetSlotController<SpaceSlotController>(spaceId);
            if (controller == null)
            {
                return false;
            }
            // Stored as 1 or 0 to match the model's integer flag.
            controller.GetModel<SpaceSlotModel>().isAllowMouseWheel = isAllow == true ? 1 : 0;
            return true;
        }

        /// <summary>
        /// 获取对应类型的默认展馆相机位置
        /// </summary>
        /// <param name="_spaceType"></param>
        /// <param name="_pos"></param>
        /// <returns></returns>
        public bool GetDefaultSpaceCameraPos(long _spaceType, out Vector3 _pos)
        {
            // Prefers the type's default space. If one exists but the position lookup fails, the
            // method returns false without trying other spaces of that type.
            var spaceCtrl = SlotManager.Instance.GetSlotControllers<SpaceSlotController>().Find(t => t.GetModel<SpaceSlotModel>().spaceType == _spaceType && t.GetModel<SpaceSlotModel>().isDefult == 1);
            if (spaceCtrl != null)
            {
                if (GetCameraPosInSpace(spaceCtrl.id, out _pos))
                {
                    return true;
                }
            }
            else
            {
                var spaceInfos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
                // With no default, the first space of the type in SlotManager's order is used.
                foreach (var item in spaceInfos)
                {
                    if (item.GetModel<SpaceSlotModel>().spaceType == _spaceType && GetCameraPosInSpace(item.model.id, out _pos))
                        return true;
                }
            }
            // Zero is the not-found value; out parameters must be assigned on every path.
            _pos = Vector3.zero;
            return false;
        }

        public SpaceSlotController GetZeroSpace()
        {
            var spaceInfos = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            // SetZeroSpace never clears the flag on other spaces, so several may be flagged, and
            // the first in SlotManager's order wins.
            foreach (var item in spaceInfos)
            {
                if (item.GetModel<SpaceSlotModel>().isZeroSpace == true)
                {
                    return item;
                }
            }
            return null;
        }

        public void SetZeroSpace(SpaceSlotController spaceController)
        {
            if (spaceController == null)
            {
                return;
            }
            spaceController.GetModel<SpaceSlotModel>().isZeroSpace = true;
        }

        public void ClearDataForCopy()
        {
        }

        /// <summary>
        /// Returns 0 both when no space contains the point and when that space's floorHeight is 0.
        /// </summary>
        public int GetCurSpaceFloorHeight(Vector3 pos)
        {
            SpaceSlotController spaceController = GetSpaceInfoContainsPosition(pos);
            if (spaceController != null)
            {
                return spaceController.GetModel<SpaceSlotModel>().floorHeight;
            }
            return 0;
        }

        /// <summary>
        /// Returns the first space whose spaceType is still SPACE_TYPE_UNSELECTED, or null when
        /// every space has a type.
        /// </summary>
        public SpaceSlotController GetFirstSpaceControllerWithoutType()
        {
            List<SpaceSlotController> spaceList = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            foreach (var info in spaceList)
            {
                if (info.GetModel<SpaceSlotModel>().spaceType == SpaceManager.SPACE_TYPE_UNSELECTED)
                {
                    return info;
                }
            }
            return null;
        }
    }
}
