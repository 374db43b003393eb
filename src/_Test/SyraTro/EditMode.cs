/*
 * Two edit views, FirstPerson as zero default and TopDown as one.
 */
namespace _Test.SyraTro {
    public enum EditMode {
        FirstPerson = 0,
        TopDown = 1
    }
}
