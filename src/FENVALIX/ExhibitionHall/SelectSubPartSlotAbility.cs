/*
 * Adds nothing to SelectAbility; only its type sets it apart from other selection components.
 */
namespace FENVALIX.ExhibitionHall
{
    public class SelectSubPartSlotAbility : SelectAbility
    {
    }
}
