/*
 * Four implicitly numbered states from 0 to 3, None being the default.
 */
namespace FENVALIX.ExhibitionHall {
    public enum VideoBtnStatus {
        None,
        Play,
        Pause,
        Stop
    }
}
