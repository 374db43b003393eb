/*
 * Recolors every child Text, and this object's Image if it has one, between a chosen and a normal
 * color when the pointer enters or leaves. ShowCahngeCol and HideChangeCol apply the same two
 * states from code. The Text list is captured once in Awake, so Texts added later keep their
 * color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace _Test.SyraTro
{
public class ChildTextColorChange : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    Text[] texts;
    public Color chooseColor;

    public Color normalColor;

    public Color imageNormalCol;
    public Color imageChooseCol;

    Image image;
    private void Awake()
    {
        TryGetComponent(out image);
        // GetComponentsInChildren also returns a Text on this object itself, and by default it
        // skips inactive children.
        texts = GetComponentsInChildren<Text>();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        ChangedTextColor(chooseColor);
        if (image != null) image.color = imageChooseCol;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ChangedTextColor(normalColor);
        if (image != null) image.color = imageNormalCol;
    }


    void ChangedTextColor(Color col)
    {
        foreach (var item in texts)
        {
            item.color = col;
        }
    }

    public void HideChangeCol()
    {
        ChangedTextColor(normalColor);
        if (image != null) image.color = imageNormalCol;
    }

    public void ShowCahngeCol()
    {
        ChangedTextColor(chooseColor);
        if (image != null) image.color = imageChooseCol;
    }

}
}
