/*
 * Five highlighting enums. AntiAliasing defaults to QualitySettings, HighlighterMode uses -1 for
 * Disabled so its zero default is Default, LoopMode offers Once, Loop, PingPong and ClampForever,
 * and RendererFilterMode chooses None, Include or Exclude.
 */
namespace HighlightingSystem {
    public enum AntiAliasing {
        QualitySettings = 0,
        Disabled = 1,
        MSAA2x = 2,
        MSAA4x = 3,
        MSAA8x = 4
    }

    public enum BlurDirections {
        Diagonal = 0,
        Straight = 1,
        All = 2
    }

    public enum HighlighterMode {
        Disabled = -1,
        Default = 0,
        Overlay = 1,
        Occluder = 2
    }

    public enum LoopMode {
        Once = 0,
        Loop = 1,
        PingPong = 2,
        ClampForever = 3
    }

    public enum RendererFilterMode {
        None = 0,
        Include = 1,
        Exclude = 2
    }
}
