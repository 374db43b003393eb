using UnityEngine.UI;

/// <summary>
/// 实现传入键值读取图片组件
/// </summary>
public class LocalizableImage : Image, ILocalizableElement
{
    /// <summary>
    /// 图片所读取本地化的键值
    /// </summary>
    public string localizationKey;

    /// <summary>
    /// 接受本地化接口
    /// </summary>
    public void AcceptLocalization(ILocalizationVisitor visitor)
    {
        // Double dispatch: the visitor picks its overload for LocalizableImage.
        visitor.LocaliseElement(this);
    }
}
