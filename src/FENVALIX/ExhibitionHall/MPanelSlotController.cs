/*
 * Controls a panel slot whose view is a MPanelView component added to the GameObject held by the
 * MPanelModel, rather than to an instantiated prefab. Server data arrives through
 * UpdateServerInfo, which copies the fields into the model and then calls UpdateView. UpdateView
 * sets the sort and name labels only on the Windows platform and always reapplies the colour. The
 * colour is kept as an HTML colour string and parsed each time it is applied. Clear and Dispose
 * destroy that GameObject and drop the model.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class MPanelSlotController : ASlotControllerBase
    {
        /// <summary>
        /// Private, so outside code must use the three-argument constructor, which runs InitModel
        /// and InitView.
        /// </summary>
        private MPanelSlotController() { }
        public MPanelSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }
        public override void InitModel(ASlotModelBase _model)
        {
            model = _model;
            model.controller = this;
        }
        public override void InitView()
        {
            GameObject selfPrefab = GetModel<MPanelModel>().gameObject;
            view = selfPrefab.AddComponent<MPanelView>();
            view.controller = this;
            view.Init();
            // Runs after view.Init so the labels and colour are applied to an initialised view.
            UpdateView();
        }
        public MPanelModel GetModel()
        {
            return GetModel<MPanelModel>();
        }
        public MPanelView GetView()
        {
            return GetView<MPanelView>();
        }
        public Vector3 GetViewPosition()
        {
            return view.gameObject.transform.position;
        }
        public void SetPanelHtmlColor(string htmlColor)
        {
            GetModel<MPanelModel>().SetHtmlColor(htmlColor);
            ApplyMPanelColor();
        }
        public Color GetViewColor()
        {
            return Color.white;
        }
        public void SetViewSortId(int sortId)
        {
            GetModel<MPanelModel>().sort = sortId;
            GetView<MPanelView>().SetText(sortId.ToString());
        }
        public int GetViewSortId()
        {
            return GetModel<MPanelModel>().sort;
        }
        public void ApplyMPanelColor()
        {
            // An htmlColor that cannot be parsed falls back to white rather than keeping the
            // previous colour.
            if (ColorUtility.TryParseHtmlString(GetModel<MPanelModel>().htmlColor, out Color color))
            {
                GetView<MPanelView>().SetMPanelColor(color);
            }
            else
            {
                GetView<MPanelView>().SetMPanelColor(Color.white);
            }
        }
        public void UpdateView()
        {
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                GetView<MPanelView>().SetText(model.sort.ToString());
                GetView<MPanelView>().SetName(GetModel<MPanelModel>().name);
            }
            ApplyMPanelColor();
        }
        public void UpdateServerInfo(MPanelInfoBackVO vo)
        {
            // sort is written through the base model field; the other fields go through the
            // MPanelModel cast.
            model.sort = vo.sort;
            GetModel<MPanelModel>().dataId = vo.dataId;
            GetModel<MPanelModel>().dataType = vo.dataType;
            GetModel<MPanelModel>().htmlColor = vo.color;
            GetModel<MPanelModel>().elementId = vo.elementId;
            GetModel<MPanelModel>().name = vo.name;
            UpdateView();
        }
        public int GetMPanelSpaceSortId()
        {
            return 0;
        }
        public long GetMPanelSpaceNetId()
        {
            return model.spaceId;
        }
        public void DisplaySortId(bool isDisplay)
        {
            GetView<MPanelView>().SwitchSortIdDisplay(isDisplay);
        }
        public void Clear()
        {
            if (view != null&&view.gameObject != null)
            {
                // Destroying the view's GameObject also removes the model's object, since both are
                // the same GameObject; the view field itself is not set to null.
                GameObject.Destroy(view.gameObject);
            }
            model = null;

        }
        public void SetElement(long value)
        {
            model.SetElementId(value);
        }
        public void SetName(string _name)
        {

        }
        public override void Dispose()
        {
            if (view != null && view.gameObject != null)
            {
                GameObject.Destroy(view.gameObject);
            }
            model = null;
        }
    }
}
