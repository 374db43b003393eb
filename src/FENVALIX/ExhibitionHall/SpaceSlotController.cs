/*
 * Builds and drives the scene object for one space. InitModel registers the model's bounds with
 * SpaceManager. InitView then creates the view from a prefab, placed at the model's position and
 * sized from its bounds. The remaining methods first write edits into the SpaceSlotModel and,
 * where the change is visible, pass it on to the SpaceSlotView. The selection hooks reach the view
 * only once it exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 空间对象控制类
    /// </summary>
    public class SpaceSlotController : ASlotControllerBase
    {
        /// <summary>
        /// Fraction added to the bounds size when scaling the view, so the view sits just outside
        /// the space. For example, bounds of (10, 3, 8) become a scale of (10.05, 3.015, 8.04).
        /// </summary>
        private const float ADDTIONAL_SCALE_VALUE = 0.005f;
        /// <summary>
        /// Name passed to Resources.Load, so the prefab must sit at the root of a Resources folder.
        /// </summary>
        private string SPACE_VIEW_ROOT_PREFAP_NAME = "SpaceSlotViewRoot";

        public SpaceSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {

        }

        public override void InitModel(ASlotModelBase _model)
        {
            base.model = _model;
            _model.controller = this;

            // The `as` cast yields null for any model that is not a SpaceSlotModel, and reading
            // bounds then throws, so only space models belong here.
            SpaceManager.Instance.AppendSpaceBounds((_model as SpaceSlotModel).bounds);
        }

        //init SpaceSlotView
        public override void InitView()
        {
            GameObject viewObj = GameObject.Instantiate(Resources.Load<GameObject>(SPACE_VIEW_ROOT_PREFAP_NAME));
            ///显示物料位置是模型位置
            viewObj.transform.position = this.GetModel<SpaceSlotModel>().position;
            // Scale is taken from the bounds size rather than a fixed prefab size, so the prefab
            // is expected to be one unit across on each axis.
            viewObj.transform.localScale = this.GetModel<SpaceSlotModel>().bounds.size * (1 + ADDTIONAL_SCALE_VALUE);
            view = viewObj.AddComponent<SpaceSlotView>();
            view.controller = this;
            view.Init();
        }

        /// <summary>
        /// view点击后的处理
        /// </summary>
        public void OnViewClick()
        {
            // Selection is kept by SpaceEditHelper, not by this controller.
            SpaceEditHelper.Instance.SetSelectedController(this);
        }

        /// <summary>
        /// 当空间被选中（用于美术设置）
        /// </summary>
        /// <param name="isSelect"></param>
        public void OnSpaceSelected(bool isSelect)
        {
            // view stays null until InitView has run, so earlier calls are ignored.
            if(view != null)
            {
                (view as SpaceSlotView).SetSpaceSelected(isSelect);
            }
        }
        /// <summary>
        /// 当空间的：同步加载的空间：被选中（用于美术设置）
        /// </summary>
        /// <param name="isSelected"></param>
        public void OnSpaceSyncLoadSelected(bool isSelected)
        {
            if (view != null)
            {
                (view as SpaceSlotView).SetSpaceSyncLoadSelected(isSelected);
            }
        }
        public void AddSyncLoadSpace(long spaceId)
        {
            this.GetModel<SpaceSlotModel>().AddSyncLoadSpace(spaceId);
        }

        public void RemoveSyncLoadSpace(long spaceId)
        {
            this.GetModel<SpaceSlotModel>().RemoveSyncLoadSpace(spaceId);
        }
        public List<long> GetSyncLoadSpaceIdList()
        {
            // Returns a new list built from the keys of the model's map, so changing the list
            // leaves the model untouched.
            return this.GetModel<SpaceSlotModel>().syncLoadSpaceIds.Keys.ToList();
        }
        /** 设置 && 删除 空间360展示的默认航点 **/
        public void Set360SpaceDefaultXWPointId(long wxPointId)
        {
            this.GetModel<SpaceSlotModel>().space360WaypointId = wxPointId;
        }
        public void Delete360SpaceDefaultXWPointId()
        {
            // Clears the default by writing 0 into the same field that Set360SpaceDefaultXWPointId
            // fills.
            this.GetModel<SpaceSlotModel>().space360WaypointId = 0;
        }

        public void SetXPos(float posX)
        {
            // Vector3 is a struct, so the changed copy has to be written back to the model. The
            // same value then moves the view. For example, (1, 0, 2) with posX 5 becomes (5, 0,
            // 2).
            Vector3 newPos = this.GetModel<SpaceSlotModel>().position = this.GetModel<SpaceSlotModel>().position.SetX(posX);
           this.GetView<SpaceSlotView>().transform.position = newPos;
        }
        
        public void SetZPos(float posZ)
        {
            Vector3 newPos = this.GetModel<SpaceSlotModel>().position = this.GetModel<SpaceSlotModel>().position.SetZ(posZ);
            this.GetView<SpaceSlotView>().transform.position = newPos;
        }


        /// <summary>
        /// 更新数据。
        /// </summary>
        /// <param name="vo"></param>
        public void UpdateServerInfo(SpaceBackVO vo)
        {
            SpaceSlotModel model = this.GetModel<SpaceSlotModel>();
            model.name = vo.name;
            model.displayMode = vo.displayMode;

            // displayMode is only stored in the model; only the name is shown by the view.
            this.GetView<SpaceSlotView>().SetSpaceName(vo.name);
        }

        /// <summary>
        /// 更新全景图数据
        /// </summary>
        /// <param name="data"></param>
        public void SetPanoData(PanoramaBackVO data)
        {
            this.GetModel<SpaceSlotModel>().panoBackVO = data;
            this.GetModel<SpaceSlotModel>().panoImgUrl = data.url;
            this.GetModel<SpaceSlotModel>().cameraAngle = data.angle;

            // Only the image URL reaches the view; cameraAngle and the whole VO stay in the model.
            this.GetView<SpaceSlotView>().SetPanoImg(data.url);
        }

        public void ShowView()
        {
            // There is no null check here, unlike the selection hooks, so call this only after
            // InitView.
            UnityEngine.Debug.Log("展示view");
            (view as SpaceSlotView).ShowView();
        }

        public void HideView()
        {
            UnityEngine.Debug.Log("隐藏view");
            (view as SpaceSlotView).HideView();
        }
    }
}
