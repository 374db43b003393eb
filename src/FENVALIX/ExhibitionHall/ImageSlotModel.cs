/*
 * Model for a flat image slot attached to a wall, floor or other parent. It keeps an attach origin
 * at the slot's bottom edge, so resizing a floor slot grows it upward from a fixed base.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class ImageSlotModel : ASlotModelBase
    {
        public override string SlotType { get { return "Image"; } }

        public long currentOptionId;
        public bool isDisplay;
        public float heightToFloor;
        public Vector3 attachOriginPos;
        public Color color = new Color(1f, 0.9f, 0.8f, 0.67f);
        public float distance;
        public SlotDirection direction;

        public override Vector3 localScale
        {
            get
            {
                return size * 0.001f;
            }
        }

        [JsonIgnore]
        public Vector3 AttachOriginPos
        {
            get
            {
                // The origin is the center lowered by half the scaled height: position.y 1.5 and
                // size.y 1000 give 1.5 - 0.5 = 1.0. A zero origin, as when none was saved, is
                // recomputed here. An origin lying exactly at the world origin cannot be told
                // apart from an unset one.
                if (attachOriginPos == Vector3.zero)
                {
                    attachOriginPos = position.SetY(position.y - size.y * 0.0005f);
                }
                return attachOriginPos;
            }
        }

        public ImageSlotModel() { }

        public ImageSlotModel(long _selfId, long _spaceId, Vector3 _position, Vector3 _size, Quaternion _rotation, AttachType _attachType = AttachType.wall, long parentId = 0)
            : base(_selfId, parentId, _position, _size, _rotation, _spaceId)
        {
            parentType = _attachType;
            attachOriginPos = _position.SetY(_position.y - _size.y * 0.0005f);
            direction = SlotDirection.Horizontal;
        }

        public void SetHeight(float _height)
        {
            heightToFloor = _height;
        }

        public void SetRotation(Quaternion rot)
        {
            rotation = rot;
        }

        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }

        public void SetSize(Vector3 _size)
        {
            size = _size;
            // On the floor the bottom stays at the origin: origin y 0 and a new size.y of 2000 put
            // the center at y 1.
            if (parentType == AttachType.floor)
            {
                position = position.SetY(attachOriginPos.y + _size.y * 0.0005f);
            }
        }

        public override void Init()
        {

        }

        /// <summary>
        /// The int argument is stored in a float field.
        /// </summary>
        public void SetDistance(int value)
        {
            distance = value;
        }
    }
}
