/*
 * A SelectAbility that also holds a TextSlotModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectTextSlotAbility : SelectAbility
    {
        public TextSlotModel model;
    }
}
