/*
 * Backs a tool panel with two buttons that, after a confirmation popup, either remove or generate
 * image slots for the space the camera is in. Both handlers first find the current space from the
 * camera rig and then walk the MPanel controllers of that space. Deleting resets each renamed
 * panel and pushes it to the server, then hands every slot of the space to ExhibitionHallHelper.
 * Creating builds one mpanel-attached ImageSlotModel for each panel that has a BoxCollider.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 生成卡槽工具界面
    /// </summary>
    public class CreateSlotWin : MonoBehaviour
    {
        public Button DeleteAllSlotBtn;
        public Button CreateAllSlotBtn;

        void Start()
        {
            DeleteAllSlotBtn.onClick.AddListener(OnDeleteAllSlot);
            CreateAllSlotBtn.onClick.AddListener(OnCreateAllSlot);
        }

        void Update()
        {

        }

        void OnDeleteAllSlot()
        {
            // The popup returns its answer as an object that is cast to bool; on cancel nothing
            // happens.
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确认要删除全部卡槽？", delegate (object confirm)
            {
                if ((bool)confirm)
                {
                    // The space is found from the camera's own transform position; if no space
                    // contains it, the confirm does nothing and shows no tip.
                    SpaceSlotController spaceCtrl = SpaceManager.Instance.GetSpaceInfoContainsPosition(GameManager.Instance.cameraRig.camera.transform.position);
                    if (spaceCtrl == null) return;
                    long spaceNetId = spaceCtrl.GetModel<SpaceSlotModel>().id;

                    //重置面板的父元素
                    List<MPanelSlotController> mpanelCtrls = MPanelManager.Instance.GetMPanelControllersInSpace(spaceNetId);
                    foreach (var panelCtrl in mpanelCtrls)
                    {
                        // Panels that already carry the default name are skipped, so only renamed
                        // panels cost a server update.
                        if (panelCtrl.GetModel().name != ExhibitionHallConst.USER_DEFAULT_DATA.panelName)
                        {
                            // The element id is cleared to 0 before the rename and the update
                            // call, so the saved panel holds both changes.
                            panelCtrl.GetModel().SetElementId(0);
                            panelCtrl.SetName(ExhibitionHallConst.USER_DEFAULT_DATA.panelName);
                            NetApiFactory.GetFactor<MPanelNetApi>().Update(panelCtrl.GetModel());
                        }
                    }

                    //重置卡槽
                    List<ASlotControllerBase> slotCtrlList = SlotManager.Instance.GetSlotControllers<ASlotControllerBase>(spaceNetId);
                    // The success tip appears only when the helper invokes its completion
                    // callback.
                    Singleton<ExhibitionHallHelper>.Instance.DeleteSlotList(slotCtrlList, () =>
                    {
                        PageManager.Instance.LoadPage(TipPage.PageName, "删除成功");
                    });
                }
            });
        }

        void OnCreateAllSlot()
        {
            PageManager.Instance.LoadPage(PopWinPage.PageName, "确认要全部添加卡槽？", delegate (object confirm)
            {
                if ((bool)confirm)
                {
                    //生成mpanel槽
                    long spaceNetId = SpaceManager.Instance.FindSpaceIdContainsPosition(GameManager.Instance.cameraRig.position); //当前的空间guid
                    // An id of 0 means no space contains the rig position, so nothing is created.
                    if (spaceNetId == 0)
                    {
                        PageManager.Instance.LoadPage(TipPage.PageName, "SpaceId=0，添加失败！");
                        return;
                    }
                    List<MPanelSlotController> mpanelCtrls = MPanelManager.Instance.GetMPanelControllersInSpace(spaceNetId);
                    foreach (var panelCtrl in mpanelCtrls)
                    {
                        BoxCollider panelMeshCol = panelCtrl.GetView().GetComponent<BoxCollider>();
                        // A panel without a BoxCollider is skipped, and the panels after it
                        // still get a slot.
                        if (panelMeshCol == null) continue;
                        //设置局部位置为（0，0，0.01）
                        Vector3 localPosition = new Vector3(0, 0, 0.01f);
                        Quaternion rotation = Quaternion.identity;
                        // The collider size is multiplied by 1000 and z is then forced to 1000: a
                        // collider of size (0.5, 0.3, 0.02) gives a scale of (500, 300, 1000).
                        Vector3 localScale = panelMeshCol.size * 1000f;//worldScale
                        localScale = localScale.SetZ(1000); //z轴无穷大
                        // The slot is tied to its panel through the id of the SubPartView model on
                        // the panel's view object.
                        long panelSortId = panelCtrl.GetView().GetComponent<SubPartView>().model.id;
                        // Each slot gets a new id from ExhibitionHallTool.NewId and is attached as
                        // AttachType.mpanel to the panel id found above.
                        ImageSlotModel model = new ImageSlotModel(ExhibitionHallTool.NewId(), spaceNetId, localPosition, localScale, rotation, AttachType.mpanel, panelSortId);
                        SlotManager.Instance.CreateSlotByModel(model);
                    }
                }
            });

        }
    }
}
