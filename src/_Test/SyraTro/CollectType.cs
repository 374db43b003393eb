namespace _Test.SyraTro
{
    /// <summary>
    /// 收藏类型: the type numbers the favourite api (kwhy/v1/site/favor/*) takes, as CollectPageAPP
    /// lists them: 1 site, 2 element, 3 the user's own element.
    /// </summary>
    public enum CollectType
    {
        Site = 1,
        Element = 2,
        MyElement = 3
    }
}
