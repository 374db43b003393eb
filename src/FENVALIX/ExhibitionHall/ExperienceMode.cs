/*
 * Two roaming modes valued 1 and 2; the zero default names no member.
 */
namespace FENVALIX.ExhibitionHall {
    public enum ExperienceMode {
        Free = 1,      //自由漫游
        Enforce = 2    //强制漫游
    }
}
