namespace FENVALIX.Common {
    /// <summary>
    /// Success is 0, so an unset status reads as success.
    /// </summary>
    public enum Status {
        Success = 0,//成功
        InProgress,//进行中
        Error//错误
    }
}
