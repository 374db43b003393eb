/*
 * Lazily created singleton that operates on the panel slot controllers held by SlotManager,
 * looking them up by network id or enumerating all of them. It keeps no panel state of its own.
 * Colour, sort and display changes are written into each controller's model or view, and colour
 * and sort edits are then sent to the server through MPanelNetApi. Sort id 0 marks a panel as
 * excluded, and it is also what the sort lookup returns for an unknown panel.
 */
using UnityEngine;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;


namespace FENVALIX.ExhibitionHall
{
    public class MPanelManager
    {
        private static MPanelManager instance;

        //序号为0表示剔除
        public const int PANEL_DISABLE_ID = 0;

        /// <summary>
        /// Result of SetMPanelSortId; NO_MPANEL means no controller exists for the given id.
        /// </summary>
        public enum RESULT_ERROR_CODE
        {
            SUCCESS = 0,
            NO_MPANEL = 1,
        }

        /// <summary>
        /// Created on first access; the private constructor prevents any other instance.
        /// </summary>
        public static MPanelManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MPanelManager();
                }
                return instance;
            }
        }

        private MPanelManager()
        {
        }

        /// <summary>
        /// 同步服务器展馆信息
        /// </summary>
        /// <param name="spaceBackVoList"></param>
        internal void SynchronizeServerInfo(MPanelInfoListBackVO spaceBackVoList)
        {
            // The null-conditional call skips records that have no matching local controller, so
            // server entries for panels not loaded here are ignored.
            foreach (var item in spaceBackVoList.records)
            {
                MPanelSlotController info = SlotManager.Instance.GetSlotController<MPanelSlotController>(item.id);
                info?.UpdateServerInfo(item);
            }
        }

        /// <summary>
        /// Converts the colour to an #RRGGBBAA string, e.g. opaque red gives #FF0000FF. It stores
        /// that string on the controller and sends the updated model to the server with no
        /// completion callback. Returns false and changes nothing when no controller has this id.
        /// </summary>
        public bool SetPanelColor(GameObject partModelGo, long netId, Color color)
        {
            string htmlString = "#" + ColorUtility.ToHtmlStringRGBA(color);
            MPanelSlotController controller = SlotManager.Instance.GetSlotController<MPanelSlotController>(netId);
            if (controller != null)
            {
                controller.SetPanelHtmlColor(htmlString);
                NetApiFactory.GetFactor<MPanelNetApi>().Update(controller.GetModel<MPanelModel>(), null);
                return true;
            }
            return false;
        }

        public RESULT_ERROR_CODE SetMPanelSortId(long netId, int sortId)
        {
            MPanelSlotController mpanelController = SlotManager.Instance.GetSlotController<MPanelSlotController>(netId);
            if (mpanelController == null)
            {
                return RESULT_ERROR_CODE.NO_MPANEL;
            }
            // The model is changed before the request is sent, while the view is only refreshed in
            // the server callback.
            mpanelController.GetModel().sort = sortId;
            //更新服务器数据
            NetApiFactory.GetFactor<MPanelNetApi>().Update(mpanelController.GetModel(), () =>
            {
                mpanelController.UpdateView();
            });

            return RESULT_ERROR_CODE.SUCCESS;
        }

        public List<MPanelModel> GetAllMPanelModels()
        {
            List<MPanelModel> list = new List<MPanelModel>();
            var infos = SlotManager.Instance.GetSlotControllers<MPanelSlotController>();
            foreach (var info in infos)
            {
                // The as-cast yields null for a controller whose model is not an MPanelModel, so
                // the list can hold null entries.
                list.Add(info.model as MPanelModel);
            }
            return list;
        }

        /// <summary>
        /// Sort ids may repeat and may include 0 for excluded panels; they are listed in
        /// SlotManager's enumeration order.
        /// </summary>
        public List<int> GetAllPanelSortIdInSpace(long spaceId)
        {
            List<int> list = new List<int>();
            var infos = SlotManager.Instance.GetSlotControllers<MPanelSlotController>();
            foreach (var info in infos)
            {
                if (info.model.spaceId == spaceId)
                    list.Add(info.model.sort);
            }
            return list;
        }

        public int GetMPanelSortId(long panelId)
        {
            MPanelSlotController mpanelInfo = SlotManager.Instance.GetSlotController<MPanelSlotController>(panelId);
            // Unknown panel ids report PANEL_DISABLE_ID, the same value as an excluded panel.
            return mpanelInfo == null ? PANEL_DISABLE_ID : mpanelInfo.model.sort;
        }

        public void SetAllPanelColor(Color color)
        {
            // Unlike SetPanelColor, this only changes the views locally and sends nothing to the
            // server.
            string htmlString = "#" + ColorUtility.ToHtmlStringRGBA(color);
            var infos = SlotManager.Instance.GetSlotControllers<MPanelSlotController>();
            foreach (var info in infos)
            {
                info.SetPanelHtmlColor(htmlString);
            }
        }

        public MPanelSlotController GetMPanelController(long netId)
        {
            return SlotManager.Instance.GetSlotController<MPanelSlotController>(netId);
        }

        public List<MPanelSlotController> GetMPanelControllersInSpace(long _spaceId)
        {
            List<MPanelSlotController> result = new List<MPanelSlotController>();
            var infos = SlotManager.Instance.GetSlotControllers<MPanelSlotController>();
            foreach (var info in infos)
            {
                if (info.model.spaceId == _spaceId)
                {
                    result.Add(info);
                }
            }
            return result;
        }

        public void ClearData()
        {
        }

        /// <summary>
        /// Returns the sort of the space the panel belongs to, or 0 when either the panel or its
        /// space is not loaded.
        /// </summary>
        public int GetMPanelSpaceSortId(long mpanelNetId)
        {
            MPanelSlotController mpanelInfo = SlotManager.Instance.GetSlotController<MPanelSlotController>(mpanelNetId);
            if (mpanelInfo == null)
            {
                return 0;
            }
            SpaceSlotController info = SlotManager.Instance.GetSlotController<SpaceSlotController>(mpanelInfo.model.spaceId);
            if (info == null)
            {
                return 0;
            }

            return info.GetModel<SpaceSlotModel>().sort;
        }

        /// <summary>
        /// Zeroes each panel in the space locally, then sends a single batch request with all their
        /// ids; no request is made when the space has no panels.
        /// </summary>
        public void ClearSortId(long _spaceId)
        {
            var panels = GetMPanelControllersInSpace(_spaceId);
            List<long> netIDs = new List<long>();
            foreach (var p in panels)
            {
                p.SetViewSortId(0);
                netIDs.Add(p.id);
            }
            if (netIDs.Count > 0)
                NetApiFactory.GetFactor<MPanelNetApi>().ZeroSpaceMPanelSortId(netIDs, null);
        }

        /// <summary>
        /// 在面板上展示序列号
        /// </summary>
        /// <param name="isDisplay">是否展示序列号</param>
        public void DisplayPanelSortId(bool isDisplay)
        {
            var infos = SlotManager.Instance.GetSlotControllers<MPanelSlotController>();
            foreach (var info in infos)
            {
                info.DisplaySortId(isDisplay);
            }
        }

        public void ClearPanelInfoForCopy()
        {
            // Sets the id of every panel model to 0; the models stay registered in SlotManager,
            // and only their ids change.
            var infos = SlotManager.Instance.GetSlotModels<MPanelSlotController>();
            foreach (var info in infos)
            {
                info.id = 0;
            }
        }
    }
}
