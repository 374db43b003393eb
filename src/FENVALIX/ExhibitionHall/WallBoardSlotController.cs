/*
 * Places a wall board view under a scene object found by the model's parentPath. The board is set
 * to the model's world position, rotation and size before it is attached, and it is then linked to
 * this controller.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 墙控制类
    /// </summary>
    public class WallBoardSlotController : ASlotControllerBase
    {
        public WallBoardSlotController(ASlotModelBase _model, Transform _parent, object args) : base(_model, _parent, args)
        {
        }

        public override void InitModel(ASlotModelBase _model)
        {
            _model.controller = this;
            model = _model;
            model.Init();
        }

        public override void InitView()
        {
            string parentpath = (model as WallBoardModel).parentPath;
            GameObject parentObj = GameObject.Find(parentpath);
            // GameObject.Find matches only active objects, so an inactive parent also ends up
            // here. In that case view stays unset.
            if (parentObj == null)
            {
                Debug.LogError("can not found wallboard parent, path = " + parentpath);
                return;
            }

            GameObject viewPrefab = Resources.Load<GameObject>("FENVALIX/ExhibitionHall/Prefabs/WallBoard");
            GameObject viewObj = GameObject.Instantiate(viewPrefab);
            view = viewObj.AddComponent<WallBoardView>();
            view.transform.position = model.position;
            view.transform.rotation = model.rotation;
            view.transform.localScale = model.size;
            // Passing true keeps the world pose. Under a parent scaled by 2, a size of (2, 2, 2)
            // becomes a local scale of (1, 1, 1).
            view.transform.SetParent(parentObj.transform, true);
            view.controller = this;
            view.Init();
        }
    }
}
