/// <summary>
/// Element that passes itself to a visitor, which then runs the matching overload.
/// </summary>
public interface ILocalizableElement
{
    void AcceptLocalization( ILocalizationVisitor visitor );
}
