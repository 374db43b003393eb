/*
 * Makes a wall board selectable: Init attaches a select ability bound to the WallBoardModel, and
 * selection turns the board's highlight on or off.
 */
using HighlightingSystem;
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    public class WallBoardView : SlotViewBase
    {
        public override void Init()
        {
            base.Init();
            InitAbility();
        }

        public override void DestroyView()
        {
            Destroy(gameObject);
        }

        public override void InitAbility()
        {
            selectAbility = gameObject.AddComponent<SelectWallBoardAbility>();
            selectAbility.OnSelectAction += OnSelect;
            (selectAbility as SelectWallBoardAbility).model = controller.GetModel<WallBoardModel>();
        }

        private void OnSelect(bool selected)
        {
            if (selected)
            {
                // This expects a Highlighter already on this GameObject, since none is added here.
                // The on and off switches each use a 0.25 second transition.
                GetComponent<Highlighter>().ConstantOn(0.25f);
            }
            else
            {
                GetComponent<Highlighter>().ConstantOff(0.25f);
            }

        }

    }
}
