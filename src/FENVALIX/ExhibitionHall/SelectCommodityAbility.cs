/*
 * A SelectAbility that also holds a TriggerModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectCommodityAbility : SelectAbility
    {
        public TriggerModel model;
    }
}
