namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// ViewImage is commented as the patrol spline path, not an image.
    /// </summary>
    public enum DeleteModelType {
        SiteImg = 0,
        Trigger = 1,
        RoamingPath = 2, //漫游路径
        RoamingPoint = 3, //漫游点
        XWPoint = 4, //巡旋点
        ViewImage = 5, //巡旋spline路径
        RotatePath = 6, //自转路径
        XWPath = 7, //巡旋路径
        TextSlot = 8 //文本插槽
    }
}
