namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// Values start at 1; Group is a closed-loop rotation of several objects.
    /// </summary>
    public enum PathType {
        Rotate = 1, //自转
        Roaming = 2, //漫游
        XW = 3, //巡旋
        Group = 4, //多物体闭环旋转
    }
}
