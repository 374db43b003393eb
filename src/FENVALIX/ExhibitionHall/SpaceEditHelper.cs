/*
 * Lazily created singleton that tracks which space is selected and routes selection events to
 * listeners. In normal mode it keeps a single current selection, replaced on each pick. In
 * sync-load mode each pick toggles a space in a dictionary keyed by space id, leaving the current
 * selection untouched. Controllers are told of each change through OnSpaceSelected or
 * OnSpaceSyncLoadSelected, and the matching public action fires afterwards.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 同步加载空间视图管理，
    /// 可操作同一套空间ui及数据，使编辑和模型浏览器的空间操作一致
    /// </summary>
    public class SpaceEditHelper
    {
        /// <summary>
        /// 空间选择状态
        /// </summary>
        private enum SpaceSelectMode
        {
            NORMAL_MODE,
            SYNC_LOAD_SELECT_MODE//同步加载空间选择模式
        }

        private static SpaceEditHelper instance;
        public static SpaceEditHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SpaceEditHelper();
                }
                return instance;
            }
        }

        private SpaceEditHelper()
        {
            selectMode = SpaceSelectMode.NORMAL_MODE;
            syncLoadSpaceDict = new Dictionary<long, SpaceSlotController>();
        }


        private SpaceSelectMode selectMode;

        public System.Action<SpaceSlotController> OnSpaceSelected;
        public System.Action<SpaceSlotController> OnSyncLoadSpaceSelected;
        public System.Action<SpaceSlotController> OnSyncLoadSpaceCancelSelected;

        //视图相关
        private SpaceSlotController curSelectController;
        private Dictionary<long, SpaceSlotController> syncLoadSpaceDict;//同步加载空间字典 展馆id 展馆视图信息

        /// <summary>
        /// 展馆选中回调
        /// </summary>
        /// <param name="controller">选择的展馆</param>
        public void SetSelectedController(SpaceSlotController controller)
        {
            // Normal mode: the previous space is deselected first, so at most one space shows as
            // selected. Picking the same space again deselects it, reselects it and raises the
            // event again.
            if (selectMode == SpaceSelectMode.NORMAL_MODE)
            {
                if (curSelectController != null)
                {
                    curSelectController.OnSpaceSelected(false);
                }

                curSelectController = controller;
                curSelectController.OnSpaceSelected(true);
                OnSpaceSelected?.Invoke(controller);
            }
            else
            {
                // Requires curSelectController to be set, that is, a space picked in normal mode
                // before this mode was entered. The current space itself cannot be toggled.
                if (controller.id == curSelectController.id)
                {
                    return;
                }

                // Toggle: picking a space already in the dictionary removes it and raises the
                // cancel event, e.g. picking A twice leaves A unselected.
                if (syncLoadSpaceDict.ContainsKey(controller.id))
                {
                    controller.OnSpaceSyncLoadSelected(false);
                    syncLoadSpaceDict.Remove(controller.id);
                    OnSyncLoadSpaceCancelSelected?.Invoke(controller);
                }
                else
                {
                    syncLoadSpaceDict.Add(controller.id, controller);
                    controller.OnSpaceSyncLoadSelected(true);
                    OnSyncLoadSpaceSelected?.Invoke(controller);
                }
            }
        }

        /// <summary>
        /// 全部展馆取消选中
        /// </summary>
        public void DeselectAllSpace()
        {
            // Clears only the normal-mode selection; sync-load picks are left as they are.
            if (curSelectController != null)
            {
                curSelectController.OnSpaceSelected(false);
                curSelectController = null;
            }
        }

        private void DeselectAllSyncLoadSpace()
        {
            foreach (var item in syncLoadSpaceDict.Values)
            {
                item.OnSpaceSyncLoadSelected(false);
            }

            // The dictionary is cleared after the loop rather than inside it, because removing
            // entries while enumerating Values would throw.
            syncLoadSpaceDict.Clear();
        }

        /// <summary>
        /// 展馆选中回调
        /// </summary>
        /// <param name="callback"></param>
        public void RegisterViewSelectCallback(System.Action<SpaceSlotController> callback)
        {
            // Adds to the multicast delegate, so registering the same callback twice makes it run
            // twice per selection.
            OnSpaceSelected += callback;
        }

        /// <summary>
        /// 清理展馆选中回调  清空所有监听
        /// </summary>
        public void ClearViewSelectCallback()
        {
            Cleanup();
        }

        /// <summary>
        /// 进入同步加载展馆选择模式
        /// </summary>
        public void EnterSyncLoadSpaceSelectMode()
        {
            // Existing sync-load picks are kept; only ExitSyncLoadSpaceSelectMode clears them.
            selectMode = SpaceSelectMode.SYNC_LOAD_SELECT_MODE;
        }

        /// <summary>
        /// 退出同步加载展馆选择模式
        /// </summary>
        public void ExitSyncLoadSpaceSelectMode()
        {
            selectMode = SpaceSelectMode.NORMAL_MODE;
            DeselectAllSyncLoadSpace();
        }

        /// <summary>
        /// 设置存在的同步加载展馆
        /// </summary>
        /// <param name="controller">展馆</param>
        public void SetExistSyncLoadSpace(SpaceSlotController controller)
        {
            // Dictionary.Add throws ArgumentException if this space is already recorded, so call
            // this once per space. Unlike SetSelectedController, it raises no event.
            syncLoadSpaceDict.Add(controller.id, controller);
            controller.OnSpaceSyncLoadSelected(true);
        }

        /// <summary>
        ///  请求取消选中展馆
        /// </summary>
        /// <param name="spaceId">展馆主键</param>
        public void RequestSyncSpaceUnSelect(long spaceId)
        {
            SpaceSlotController controller;

            // Unknown ids are ignored, and unlike a user toggle, no cancel event is raised.
            if (syncLoadSpaceDict.TryGetValue(spaceId, out controller))
            {
                controller.OnSpaceSyncLoadSelected(false);
                syncLoadSpaceDict.Remove(controller.id);
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void Cleanup()
        {
            // selectMode is not reset here, so after Cleanup in sync-load mode later picks still
            // toggle rather than select.
            DeselectAllSpace();
            DeselectAllSyncLoadSpace();
            OnSpaceSelected = null;
            OnSyncLoadSpaceSelected = null;
            OnSyncLoadSpaceCancelSelected = null;
        }
    }
}
