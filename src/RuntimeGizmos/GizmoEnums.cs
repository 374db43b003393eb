/*
 * Runtime gizmo settings as six plain enums without Flags, so each value is a single choice: axis,
 * center type, scale type, pivot, space and transform type, with Any and All as ordinary members.
 */
namespace RuntimeGizmos {
    public enum Axis {
        None = 0,
        X = 1,
        Y = 2,
        Z = 3,
        Any = 4
    }

    public enum CenterType {
        All = 0,
        Solo = 1
    }

    public enum ScaleType {
        FromPoint = 0,
        FromPointOffset = 1
    }

    public enum TransformPivot {
        Pivot = 0,
        Center = 1
    }

    public enum TransformSpace {
        Global = 0,
        Local = 1
    }

    public enum TransformType {
        Move = 0,
        Rotate = 1,
        Scale = 2,
        All = 3
    }
}
