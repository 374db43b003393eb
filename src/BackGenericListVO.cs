/// <summary>
/// Paged list result; pageSize below 0 requests all records.
/// </summary>
public sealed class BackGenericListVO<T>
{
    /// <summary>
    /// Page Number
    /// </summary>
    public int pageNo;
    /// <summary>
    /// 每页大小（<0 时查所有数据）
    /// </summary>
    public int pageSize;
    /// <summary>
    /// Total Count
    /// </summary>
    public int totalCount;
    /// <summary>
    /// Total Number of Pages
    /// </summary>
    public int totalPage;
    /// <summary>
    /// Record List
    /// </summary>
    public T[] records;
    /// <summary>
    /// Sorting Fields
    /// </summary>
    public string sortItem;
    /// <summary>
    /// Sorting Method（asc | desc）
    /// </summary>
    public string sortType;
}
