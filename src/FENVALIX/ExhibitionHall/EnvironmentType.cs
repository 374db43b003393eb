/*
 * Six environments numbered 0 to 5, three plain and three with a _pub suffix.
 */
namespace FENVALIX.ExhibitionHall {
    public enum EnvironmentType {
        dev = 0,
        test = 1,
        pro = 2,
        dev_pub = 3,
        test_pub = 4,
        pro_pub = 5
    }
}
