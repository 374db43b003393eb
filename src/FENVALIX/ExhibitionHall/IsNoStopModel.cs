/*
 * Two-value switch, NO as zero default and YES as one.
 */
namespace FENVALIX.ExhibitionHall {
    public enum IsNoStopModel {
        NO = 0,
        YES = 1
    }
}
