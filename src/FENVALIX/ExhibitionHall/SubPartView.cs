/*
 * Gives a sub-part a highlight that follows its selection: Init attaches a Highlighter and a
 * select ability, and the ability's callback turns the highlight on or off.
 */
using HighlightingSystem;


namespace FENVALIX.ExhibitionHall
{
    public class SubPartView : SlotViewBase
    {
        public Highlighter highlighter;

        public SubPartModel model
        {
            get
            {
                return controller.GetModel<SubPartModel>();
            }
        }

        public override void DestroyView()
        {
        }

        public override void InitAbility()
        {
            // The highlighter is created disabled in overlay and constant mode, so OnSelect only
            // has to flip enabled.
            highlighter = gameObject.AddComponent<Highlighter>();
            highlighter.overlay = true;
            highlighter.constant = true;
            highlighter.enabled = false;

            selectAbility = gameObject.AddComponent<SelectSubPartSlotAbility>();
            selectAbility.OnSelectAction = OnSelect;
        }

        public override void Init()
        {
            InitAbility();
        }
        
        public void OnSelect(bool selected)
        {
            highlighter.enabled = selected;   
        }
    }
}
