/*
 * Contract for applying named text styles: each method receives an element that exposes font size,
 * style, colour and alignment setters, and sets them for its style. Implementations choose the
 * actual values.
 */
using TMPro;

public interface IFontStyler
{
    void ApplyStyle_CD_H1(IHasStylableFont element);
    void ApplyStyle_CD_H2(IHasStylableFont element);
    void ApplyStyle_CD_HCollapsable(IHasStylableFont element);
    void ApplyStyle_CD_Para(IHasStylableFont element);
    void ApplyStyle_CD_SLValue(IHasStylableFont element);
    void ApplyStyle_CD_SLUnit(IHasStylableFont element);
    void ApplyStyle_CD_SLInput(IHasStylableFont element);
    void ApplyStyle_CD_BT(IHasStylableFont element);
    void ApplyStyle_CD_DDOption(IHasStylableFont element);
    void ApplyStyle_CD_DDSelected(IHasStylableFont element);
    void ApplyStyle_CD_SCOption(IHasStylableFont element);
    void ApplyStyle_CD_FN(IHasStylableFont element);
    void ApplyStyle_CD_SB(IHasStylableFont element);
}
