namespace _Test.SyraTro
{
    /// <summary>
    /// 收藏类型 of the own-element (己元) pages: the favourite api (kwhy/v1/site/favor/*) keeps own
    /// elements under type 3, as CollectMyElementItem removes them (1 is a site, 2 an element).
    /// </summary>
    public enum CollectType
    {
        Element = 3
    }
}
