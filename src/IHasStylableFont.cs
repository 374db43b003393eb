/*
 * Setters a styler uses to change a text element's font size, style, colour and alignment.
 */
using TMPro;
using UnityEngine;

public interface IHasStylableFont
{
    void SetFontSize( int size );
    void SetFontStyle( FontStyles style );
    void SetFontColor( Color color );
    void SetFontAlignment( TextAlignmentOptions alignment );
}
