/*
 * Slot orientation, Horizontal as zero default, Vertical as one.
 */
namespace FENVALIX.ExhibitionHall {
    public enum SlotDirection {
        Horizontal = 0,
        Vertical = 1
    }
}
