/*
 * Wraps a GameObject that the SubPartModel already holds instead of loading a prefab. InitView
 * adds a SubPartView to that object and links it back to this controller.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class SubPartSlotController : ASlotControllerBase
    {
        public SubPartSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }

        public override void InitModel(ASlotModelBase _model)
        {
            base.model = _model;
            base.model.controller = this;
        }

        public override void InitView()
        {
            GameObject viewObj = this.GetModel<SubPartModel>().gameObject;
            view = viewObj.AddComponent<SubPartView>();
            view.controller = this;
            view.Init();
        }
    }
}
