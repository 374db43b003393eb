/*
 * A SelectAbility that also holds a WallBoardModel, which listeners can read through the event's
 * sender.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectWallBoardAbility : SelectAbility
    {
        public WallBoardModel model;
    }
}
