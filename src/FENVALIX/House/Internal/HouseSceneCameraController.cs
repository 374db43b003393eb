/*
 * Internal camera-controller contract exposing only Reset.
 */
namespace FENVALIX.House.Internal {
    internal interface HouseSceneCameraController {
        void Reset();
    }
}
