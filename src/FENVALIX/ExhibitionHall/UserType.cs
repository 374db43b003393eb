namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// A is 0, so an unset value reads as exhibitor; Q is visitor.
    /// </summary>
    public enum UserType {
        A = 0, //展商
        B = 1, //业主
        Q = 2  //游客
    }
}
