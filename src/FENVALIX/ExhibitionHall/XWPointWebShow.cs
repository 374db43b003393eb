/*
 * Two-value switch, No as zero default and Yes as one.
 */
namespace FENVALIX.ExhibitionHall {
    public enum XWPointWebShow {
        No = 0,
        Yes = 1
    }
}
