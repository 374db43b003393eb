/*
 * Extends the TextMeshPro dropdown so that clicking or submitting opens the list and then places
 * it above or below the control, according to a serialized direction. The list's RectTransform is
 * captured when the base class builds it, and Show repositions it afterwards. The input blocker is
 * created on the topmost Canvas ancestor, so it covers the whole UI.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 实现的下拉框组件 自定义样式
/// </summary>
public class CustomDropdown : TMP_Dropdown
{
    /// <summary>
    /// 实现下拉框Item部分的坐标设置  不使用固定值设置坐标
    /// </summary>
    [SerializeField] private EDirection direction = EDirection.Down;

    /// <summary>
    /// Set by CreateDropdownList while base.Show builds the list, and null until a list has been
    /// built.
    /// </summary>
    private RectTransform dropdownTr;

    /// <summary>
    /// 实现点击事件
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        // Routes through this class's Show, so the direction layout is applied after opening.
        Show();
    }
    
    /// <summary>
    /// 实现提交事件
    /// </summary>
    public override void OnSubmit(BaseEventData eventData)
    {
        Show();
    }
    
    /// <summary>
    /// 显示下拉菜单
    /// </summary>
    public void Show()
    {
        //先调用基类显示下拉菜单
        base.Show();
       
        // No list was built, so there is nothing to position.
        if (dropdownTr == null) return;

        //设置下拉菜单在正确的位置
        switch (direction)
        {
            case EDirection.Down:
                // Down anchors the list to the control's bottom edge with the list's top as pivot.
                // An anchoredPosition y of 2 puts the list's top 2 units above that edge, and the
                // list hangs below.
                dropdownTr.anchorMin = new Vector2(dropdownTr.anchorMin.x, 0);
                dropdownTr.anchorMax = new Vector2(dropdownTr.anchorMax.x, 0);
                dropdownTr.pivot = new Vector2(dropdownTr.pivot.x, 1);
                dropdownTr.anchoredPosition = new Vector2(dropdownTr.anchoredPosition.x, 2);
                break;
            case EDirection.Up:
                // Up mirrors this: the list is anchored to the top edge with its bottom as pivot,
                // and a y of -2 puts its bottom 2 units under that edge.
                dropdownTr.anchorMin = new Vector2(dropdownTr.anchorMin.x, 1);
                dropdownTr.anchorMax = new Vector2(dropdownTr.anchorMax.x, 1);
                dropdownTr.pivot = new Vector2(dropdownTr.pivot.x, 0);
                dropdownTr.anchoredPosition = new Vector2(dropdownTr.anchoredPosition.x, -2);
                break;
        }

        var cvs = GetComponentInChildren<Canvas>();
        // The OR keeps any shader channels the Canvas already had.
        if (cvs != null)
        {
            //设置TexCoord2和TexCoord3为Canvas中引入的组件绘制背景和内部条目
            cvs.additionalShaderChannels |=AdditionalCanvasShaderChannels.TexCoord2|AdditionalCanvasShaderChannels.TexCoord3;
        }
    }

    /// <summary>
    /// 创建下拉菜单的Item对象
    /// </summary>
    /// <param name="template"></param>
    /// <returns></returns>
    protected override GameObject CreateDropdownList(GameObject template)
    {
        GameObject gameObject =base.CreateDropdownList(template);
            dropdownTr = gameObject.transform as RectTransform;
            
        return (gameObject);
    }

    /// <summary>
    /// 创建阻挡背景对象，用于阻挡其他UI Rasycast投射的射线
    /// </summary>
    /// <param name="canvas"></param>
    /// <returns></returns>
    protected override GameObject CreateBlocker(Canvas canvas)
    {
        canvas = GetRootCanvas(canvas);
        return base.CreateBlocker(canvas);
    }

    /// <summary>
    /// 获取顶层Canvas
    /// </summary>
    /// <param name="canvas"></param>
    /// <returns></returns>
    private Canvas GetRootCanvas(Canvas canvas)
    {
        var tr = canvas.transform;
        var resultCanvas = canvas;
        // Keeps the last Canvas met while climbing, so the outermost one wins; with no Canvas
        // above, the given canvas is returned.
        while (tr.parent != null)
        {
            tr = tr.parent;
            var _canvas = tr.GetComponent<Canvas>();
            if (_canvas == null) continue;

            resultCanvas = _canvas;
        }
        return resultCanvas;
    }

    /// <summary>
    /// 设置下拉框的位置样式
    /// </summary>
    public void SetDropDownDirection(EDirection direction)
    {
        this.direction = direction;
    }

    /// <summary>
    /// 实现更新本地化
    /// </summary>
    [Obsolete("Localisation should not be handled by dropdown class")]
    public void UpdateLocalizedText(string[] texts)
    {
        // A count mismatch changes nothing; on a match, the caption is refreshed from the selected
        // option's new text.
        if (options.Count == texts.Length)
        {
            for (var i = 0; i < options.Count; i++)
                options[i].text = texts[i];
            captionText.SetText(options[value].text);
        }
    }

    /// <summary>
    /// 下拉菜单显示的方向，向上还是向下
    /// </summary>
    public enum EDirection
    {
        Up = 0,
        Down = 1
    }
}
