/*
 * Applies fixed TextMeshPro presets to any IHasStylableFont element. Each method sets size, then
 * style Normal, then alignment, and most also set a color looked up from QJColorConfig. The
 * methods share no state, so they can be called in any order, and a later call overwrites what an
 * earlier one set. The SLInput, BT, DDOption, DDSelected and SCOption presets set no color,
 * leaving whatever color the element already has.
 */
using Library.Com.QJ.Manager.UI.Components;

public class QJFontStylerA : IFontStyler {
    /// <summary>
    /// Only H1 and BT center their text; every other preset aligns left.
    /// </summary>
    public void ApplyStyle_CD_H1(IHasStylableFont element) {
        element.SetFontSize(20);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_6_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Center);
    }

    public void ApplyStyle_CD_H2(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_6_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    /// <summary>
    /// Same values as H2 and FN; changing one of these does not change the others.
    /// </summary>
    public void ApplyStyle_CD_HCollapsable(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_6_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    /// <summary>
    /// Para and SLValue share size 12 and GREY_5_100; SLUnit uses the same color at size 14.
    /// </summary>
    public void ApplyStyle_CD_Para(IHasStylableFont element) {
        element.SetFontSize(12);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_5_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    public void ApplyStyle_CD_SLValue(IHasStylableFont element) {
        element.SetFontSize(12);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_5_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    public void ApplyStyle_CD_SLUnit(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_5_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    /// <summary>
    /// No SetFontColor here, so the element keeps its current color; the same holds for the BT, DD
    /// and SC presets.
    /// </summary>
    public void ApplyStyle_CD_SLInput(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    public void ApplyStyle_CD_BT(IHasStylableFont element) {
        element.SetFontSize(16);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Center);
    }

    public void ApplyStyle_CD_DDOption(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    /// <summary>
    /// Identical to DDOption and SCOption: size 14, normal style, left alignment, no color.
    /// </summary>
    public void ApplyStyle_CD_DDSelected(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    public void ApplyStyle_CD_SCOption(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    public void ApplyStyle_CD_FN(IHasStylableFont element) {
        element.SetFontSize(14);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_6_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }

    /// <summary>
    /// SB is the only preset using GREY_3_100, at size 16 like BT.
    /// </summary>
    public void ApplyStyle_CD_SB(IHasStylableFont element) {
        element.SetFontSize(16);
        element.SetFontStyle(TMPro.FontStyles.Normal);
        element.SetFontColor(QJColorConfig.GetColor(QJColorEnum.GREY_3_100));
        element.SetFontAlignment(TMPro.TextAlignmentOptions.Left);
    }
}
