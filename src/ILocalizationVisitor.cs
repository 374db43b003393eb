/// <summary>
/// Visitor with one overload per localizable element type, reached through AcceptLocalization.
/// </summary>
public interface ILocalizationVisitor
{
    void LocaliseElement( LocalizableImage element );
    void LocaliseElement( LocalizableTMP element );
    void LocaliseElement( LocalizableTMPFromDB element );
}
