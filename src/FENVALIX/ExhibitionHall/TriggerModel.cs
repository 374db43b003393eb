/*
 * Holds the data of a trigger slot: name, info, link values, audio, icon settings, direction and
 * fill colour, plus an attach origin at the trigger's bottom. Size is stored in large units and
 * scaled by 0.001 for local scale. Half that factor gives half the height, which AttachOriginPos
 * and SetSize use to keep a floor trigger standing on its origin as its size changes.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class TriggerModel : ASlotModelBase
    {
        public string name;
        public string info;
        public string audioType;
        public string audioType2;
        public long audioId;
        public Color32 color;
        public long linkType;
        public string typeValue;
        public string subValue1;
        public string subValue2;
        public float iconSize;
        public int isIconDisplay;
        public string iconColor;
        public SlotDirection direction;
        public int isShowTrigger;
        public string code;
        public string lng;
        public int distance;
        public Vector3 attachOriginPos;
        public VR360AnchorBackVO anchorBackVO;


        public override string SlotType => "Trigger";

        [JsonIgnore]
        public override Vector3 localScale => size * 0.01f * 0.1f;

        [JsonIgnore]
        public Vector3 AttachOriginPos
        {
            get
            {
                // Zero means unset, and the origin is then derived from position minus half the
                // scaled height: y 1 with size y 400 gives 0.8. A real origin at exactly zero is
                // recomputed on every read.
                if (attachOriginPos == Vector3.zero)
                {
                    // 触发器的原点在朝向方向底部
                    attachOriginPos = position.SetY(position.y - size.y * 0.0005f);
                }
                return attachOriginPos;
            }
        }

        public TriggerModel() { }

        public TriggerModel(long _spaceId, AttachType _parentType, long _parentId, Vector3 _size, int _layer, SlotDirection _direction, int _sort) : base(0, _parentId,
            Vector3.zero, _size, new Quaternion(0f, 0f, 0f, 1f), _spaceId)
        {
            // On Windows the icon settings come from the user defaults. Elsewhere only the icon
            // colour is set, to opaque black.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                isIconDisplay = ExhibitionHallConst.USER_DEFAULT_DATA.triggerIsIconDisplay;
                iconColor = ExhibitionHallTool.CorrectHtmlColor(ExhibitionHallConst.USER_DEFAULT_DATA.triggerIconColor);
                name = ExhibitionHallConst.USER_DEFAULT_DATA.triggerName;
            }
            else
            {
                // 默认黑色
                iconColor = "#000000ff";
            }
            this.parentType = _parentType;
            this.direction = _direction;
            this.layer = _layer;
            // The int overload of Random.Range excludes 256, so each channel is 0–255. Alpha 80
            // out of 255 makes the fill partly transparent.
            color = new Color32((byte)Random.Range(0, 256), (byte)Random.Range(0, 256), (byte)Random.Range(0, 256), 80);
            // The final name is the default trigger name followed by _sort, so sort 3 appends "3".
            name = ExhibitionHallConst.USER_DEFAULT_DATA.triggerName + _sort;
            code = "cfq";
            lng = ExhibitionHallConst.USER_DEFAULT_DATA.lng;
            iconSize = 1f;
            subValue2 = "";
            // position is still zero from the base call here, so the origin's Y is -_size.y ×
            // 0.0005.
            this.attachOriginPos = position.SetY(position.y - _size.y * 0.0005f);
        }

        public TriggerModel(long _spaceId, AttachType _parentType, long _parentId, Vector3 _pos, Quaternion _rot, Vector3 _size, int _layer, SlotDirection _direction, int sort) : base(0, _parentId, Vector3.zero, _size, new Quaternion(0f, 0f, 0f, 1f), _spaceId)
        {
            this.isIconDisplay = ExhibitionHallConst.USER_DEFAULT_DATA.triggerIsIconDisplay;
            // A colour string of 7 characters or fewer gets "ff" appended as full alpha, so
            // "#ff0000" becomes "#ff0000ff". Longer strings are kept as they are.
            this.iconColor = ExhibitionHallConst.USER_DEFAULT_DATA.triggerIconColor.Length <= 7 ? ExhibitionHallConst.USER_DEFAULT_DATA.triggerIconColor + "ff" : ExhibitionHallConst.USER_DEFAULT_DATA.triggerIconColor;
            this.parentType = _parentType;
            this.layer = _layer;
            color = new Color32((byte)Random.Range(0, 256), (byte)Random.Range(0, 256), (byte)Random.Range(0, 256), 80);
            // position is assigned after the base call passed zero, and before the origin is
            // derived from it.
            this.position = _pos;
            this.rotation = _rot;
            this.direction = _direction;
            this.name = ExhibitionHallConst.USER_DEFAULT_DATA.triggerName;
            code = "cfq";
            this.subValue2 = "";
            this.attachOriginPos = position.SetY(position.y - _size.y * 0.0005f);
            this.sort = sort;
        }

        public void SetAudio(long _audioId, string _audioType)
        {
            audioId = _audioId;
            audioType = _audioType;
        }

        public void SetLayer(int _layer)
        {
            layer = _layer;
        }

        public void UpdatePosition(Vector3 position)
        {
            this.position = position;
        }

        public void UpdateRotation(Quaternion rotation)
        {
            this.rotation = rotation;
        }

        public void SetSize(Vector3 size)
        {
            this.size = size;
            // On floors, Y is recomputed as the origin plus half the new scaled height, which
            // keeps the bottom fixed: origin 0.8 with size y 600 gives 1.1. It reads the field,
            // not AttachOriginPos, so the origin must already be set.
            if (parentType == AttachType.floor)
            {
                // 触发器的原点在朝向方向底部
                position = position.SetY(attachOriginPos.y + size.y * 0.0005f);
            }
        }

        public void UpdateInfo(string _name, string _info, long _linkType, string _typeValue, string _triggerValue1, string _triggerValue2, long _audioId)
        {
            name = _name;
            info = _info;
            linkType = _linkType;
            typeValue = _typeValue;
            subValue1 = _triggerValue1;
            subValue2 = _triggerValue2;
            audioId = _audioId;
        }

        /// <summary>
        /// Unlike the shorter overload, this one also sets icon colour, icon size and the display
        /// flag, and it forces audioType to "user".
        /// </summary>
        public void UpdateInfo(string _name, string _info, long _linkType, string _typeValue, string _triggerValue1, string _triggerValue2, string _iconcolor, long _audioId, float _iconSize, int _display)
        {
            name = _name;
            info = _info;
            linkType = _linkType;
            typeValue = _typeValue;
            subValue1 = _triggerValue1;
            subValue2 = _triggerValue2;
            audioType = "user";
            iconColor = _iconcolor;
            audioId = _audioId;
            isIconDisplay = _display;
            iconSize = _iconSize;
        }

        public void SetLinkValue(string value)
        {
            typeValue = value;
        }

        public void SetLinkValue2(string value)
        {
            // Writes subValue1; in the code shown, subValue2 changes only through the constructors
            // and UpdateInfo.
            subValue1 = value;
        }

        public void SetDirection(SlotDirection value)
        {
            direction = value;
        }

        public void SetDistance(int value)
        {
            distance = value;
        }

        public override void Init() { }
    }
}
