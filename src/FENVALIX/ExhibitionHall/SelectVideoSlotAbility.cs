/*
 * A SelectAbility that also holds a VideoSlotModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectVideoSlotAbility : SelectAbility
    {
        public VideoSlotModel model;
    }
}
