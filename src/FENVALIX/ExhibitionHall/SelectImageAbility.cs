/*
 * A SelectAbility that also holds a QJImageModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectImageAbility : SelectAbility
    {
        public QJImageModel model;
    }
}
