/// <summary>
/// Lets a component take a localization key and expose its localizable element.
/// </summary>
public interface IHasLocalizableElement
{
    void SetLocalizationKey(string key);

    ILocalizableElement GetLocalizableElement();
}
