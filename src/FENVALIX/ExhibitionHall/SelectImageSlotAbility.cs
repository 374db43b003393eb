/*
 * A SelectAbility that also holds an ImageSlotModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectImageSlotAbility : SelectAbility
    {
        public ImageSlotModel model;
    }
}
