/*
 * Edits which spaces are loaded together with one space, shown as pooled SyncLoadSpaceElement
 * rows. While active, it keeps SpaceEditHelper in selection mode and listens for spaces being
 * selected or deselected there. Those events add or remove both a row and the id on the edited
 * controller. SetCurEditSpaceController must run after activation so rows can be built from the
 * controller's existing list, and Complete returns all rows to the pool and closes the window.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class SyncLoadSpaceWin : MonoBehaviour
    {
        public Text curEditSpaceName;

        public GameObject syncLoadSpaceElementContainer;

        public Button completeBtn;


        private SpaceSlotController curEditSpaceCtrl;

        private void Start()
        {
            completeBtn.onClick.AddListener(OnComplete);
        }

        private void OnEnable()
        {
            // Subscriptions are paired with the removals in OnDisable, so the handlers are
            // registered only while the window is active.
            SpaceEditHelper.Instance.EnterSyncLoadSpaceSelectMode();
            SpaceEditHelper.Instance.OnSyncLoadSpaceSelected += AddSyncLoadSpace;
            SpaceEditHelper.Instance.OnSyncLoadSpaceCancelSelected += DeSelectSyncLoadSpace;
        }

        private void OnDisable()
        {
            SpaceEditHelper.Instance.OnSyncLoadSpaceSelected -= AddSyncLoadSpace;
            SpaceEditHelper.Instance.OnSyncLoadSpaceCancelSelected -= DeSelectSyncLoadSpace;
            // Selection mode is left after unsubscribing, so leaving it cannot raise events into
            // this window.
            SpaceEditHelper.Instance.ExitSyncLoadSpaceSelectMode();
        }

        private void OnComplete()
        {
            // Rows go back to the pool before deactivation; deactivating then triggers OnDisable,
            // which ends selection mode.
            Cleanup();
            gameObject.SetActive(false);
        }

        private void Cleanup()
        {
            foreach (var ele in syncLoadSpaceElementContainer.transform.GetComponentsInChildren<SyncLoadSpaceElement>())
            {
                PoolManager.Instance.UnLoadItem(ele.gameObject, true);
            }
        }

        /// <summary>
        /// 设置当前编辑的space
        /// </summary>
        public void SetCurEditSpaceController(SpaceSlotController ctrl)
        {
            // Existing sync spaces only get rows and are marked as already chosen in the helper;
            // they are not added to the controller again because it already holds them.
            curEditSpaceCtrl = ctrl;

            curEditSpaceName.text = ctrl.GetModel<SpaceSlotModel>().name;
            foreach (var id in ctrl.GetSyncLoadSpaceIdList())
            {
                var syncCrtl =  SlotManager.Instance.GetSlotController<SpaceSlotController>(id);
                AddSyncLoadSpaceToContainer(syncCrtl);
                SpaceEditHelper.Instance.SetExistSyncLoadSpace(syncCrtl);
            }

        }

        private void OnElementRequestRemove(long spaceId, SyncLoadSpaceElement element)
        {
            // The id is removed from the controller and deselected in the helper, and the callback
            // is cleared so the pooled row cannot call back into this window when reused.
            curEditSpaceCtrl.RemoveSyncLoadSpace(spaceId);
            SpaceEditHelper.Instance.RequestSyncSpaceUnSelect(spaceId);
            element.OnRequestRemove = null;
            PoolManager.Instance.UnLoadItem(element.gameObject, true);
        }

        private void AddSyncLoadSpaceToContainer(SpaceSlotController ctrl)
        {
            // Rows come from the pool and are parented under the container, which is where Cleanup
            // and DeSelectSyncLoadSpace later find them.
            var element = PoolManager.Instance.LoadItem<SyncLoadSpaceElement>("Items/SyncLoadSpaceElement");
            element.gameObject.transform.SetParent(syncLoadSpaceElementContainer.transform);
            element.OnRequestRemove = OnElementRequestRemove;
            element.SpaceId = ctrl.id;
            element.SpaceName = ctrl.GetModel<SpaceSlotModel>().name;
        }

        /// <summary>
        /// 添加一个新加载的space 在界面和对应controller
        /// </summary>
        public void AddSyncLoadSpace(SpaceSlotController ctrl)
        {
            // Unlike the initial fill, a newly selected space is also recorded on the edited
            // controller.
            AddSyncLoadSpaceToContainer(ctrl);
            curEditSpaceCtrl.AddSyncLoadSpace(ctrl.id);
        }

        /// <summary>
        /// 取消选择时，移除对应的space
        /// </summary>
        private void DeSelectSyncLoadSpace(SpaceSlotController ctrl)
        {
            // The first row with the deselected space's id is removed; if no row has that id,
            // nothing changes.
            var eles = syncLoadSpaceElementContainer.transform.GetComponentsInChildren<SyncLoadSpaceElement>();
            SyncLoadSpaceElement targetEle = null;
            foreach (var e in eles)
            {
                if (e.SpaceId == ctrl.id)
                {
                    targetEle = e;
                    break;
                }
            }
            if(targetEle!= null)
            {
                OnElementRequestRemove(ctrl.id, targetEle);
            }


        }
    }
}
