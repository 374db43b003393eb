/*
 * Holds the data of a text slot on top of the common slot fields of ASlotModelBase: content, font
 * asset name, size, colours, alignment, style and language. The full constructor copies styling
 * from a live TMP_Text, and the getters and setters let callers read and write single properties.
 */
using FENVALIX.ExhibitionHall;
using TMPro;
using UnityEngine;


namespace FENVALIX.ExhibitionHall
{
    public class TextSlotModel : ASlotModelBase
    {
        /// <summary>
        /// 文本标示码
        /// </summary>
        public string code;
        /// <summary>
        /// 文本名称
        /// </summary>
        public string name;
        /// <summary>
        /// 文本内容
        /// </summary>
        public string content;
        /// <summary>
        /// 语言类型
        /// </summary>
        public string lng;
        /// <summary>
        /// 是否在面板上展开
        /// </summary>
        public int isOnPanel;
        /// <summary>
        /// 文本大小
        /// </summary>
        public int textSize;
        /// <summary>
        /// 文本颜色
        /// </summary>
        public Color color;
        /// <summary>
        /// 文本背景颜色
        /// </summary>
        public Color bgColor;
        /// <summary>
        /// 字体
        /// </summary>
        public string font;
        /// <summary>
        /// 文本对齐方式
        /// </summary>
        public TextAlignmentOptions textAlignOption;
        /// <summary>
        /// 字体风格
        /// </summary>
        public FontStyles fontStyles;
        /// <summary>
        /// Only the full constructor sets this to true; the parameterless constructor leaves it
        /// false.
        /// </summary>
        public bool isNew;

        public override string SlotType => "Text";

        public TextSlotModel() { }

        /// <summary>
        /// id is set to 0 after the base call, whatever _id was passed. code and name get fixed
        /// strings, and the language comes from the user defaults.
        /// </summary>
        public TextSlotModel(long _id, long _parentId, long _spaceId, string _content, TMP_Text _textComponent, Color _textColor, Color _bgColor, string _fontAssetName, AttachType _parentType, Vector3 _position, Vector3 _size, Quaternion _rot)
            : base(_id, _parentId, _position, _size, _rot, _spaceId)
        {
            this.code = "code";
            this.name = "name";
            this.content = _content;
            // The font size is truncated to an int, so 24.7 becomes 24.
            this.textSize = (int)_textComponent.fontSize;
            this.color = _textColor;
            this.bgColor = _bgColor;
            this.font = _fontAssetName;
            this.fontStyles = _textComponent.fontStyle;
            this.id = 0;
            this.textAlignOption = _textComponent.alignment;
            this.parentType = _parentType;
            this.lng = ExhibitionHallConst.USER_DEFAULT_DATA.lng;
            this.parentId = _parentId;
            this.isNew = true;
        }

        public override void Init() { }

        public void SetRotation(Quaternion rot)
        {
            rotation = rot;
        }

        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }

        /// <summary>
        /// Stores into the base class's size field, which GetTextSlotSize reads back.
        /// </summary>
        public void SetTextSlotSize(Vector3 _size)
        {
            size = _size;
        }

        public Vector3 GetTextSlotSize()
        {
            return size;
        }

        public string GetContent()
        {
            return content;
        }

        public void SetContent(string _content)
        {
            if (content != _content)
            {
                content = _content;
            }

        }

        public int GetFontSize()
        {
            return textSize;
        }

        public void SetFontSize(float _size)
        {
            // Both the comparison and the stored value use the truncated size. 18.2 and 18.9 both
            // store 18, and a change from 18 to 18.5 leaves it at 18.
            if (textSize != (int)_size)
            {
                textSize = (int)_size;
            }
        }

        public Color GetTextColor()
        {
            return color;
        }

        public void SetTextColor(Color _color)
        {
            if (color != _color)
            {
                color = _color;
            }
        }

        public void SetBgColor(Color _color)
        {
            bgColor = _color;
        }

        /// <summary>
        /// 控制文本背景显示与否
        /// </summary>
        public void SetDisplayBg(bool isDisplay)
        {
            // Only alpha changes and RGB is kept. Hiding and then showing restores the same colour
            // at full opacity, so a half-transparent background comes back with alpha 1.
            if (isDisplay)
            {
                bgColor.a = 1;
            }
            else
            {
                bgColor.a = 0;
            }
        }

        /// <summary>
        /// 当前文本背景是否显示
        /// </summary>
        public bool IsBgDisplayed()
        {
            // Any alpha above zero counts as shown, including very faint values.
            return bgColor.a > 0;
        }

        public void SetAlignment(TextAlignmentOptions _alignOptions)
        {
            textAlignOption = _alignOptions;
        }

        public FontStyles GetFontStyles()
        {
            return fontStyles;
        }

        public void SetFontStyles(FontStyles _styles)
        {
            if (fontStyles != _styles)
            {
                fontStyles = _styles;
            }
        }

        public string GetFontAssetName()
        {
            return font;
        }

        public void SetFontAssetName(string _fontAssetName)
        {
            if (font != _fontAssetName)
            {
                font = _fontAssetName;
            }
        }
    }
}
