/// <summary>
/// A page that can re-apply localized content to itself on request.
/// </summary>
public interface ILocalizablePage
{
    void RefreshLocalization();
}
