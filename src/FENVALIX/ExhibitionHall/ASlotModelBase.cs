/*
 * Base data shared by every placeable slot: placement, size, parent link, layer, sort and ids,
 * serialized by Json.NET. Each subclass names a SlotType, which SlotManager turns into a
 * controller class name, and the controller field points back to the controller built for the
 * model.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    [JsonObject(MemberSerialization.OptOut)]
    public abstract class ASlotModelBase
    {
        public abstract string SlotType { get; }
        public long id;
        public long parentId;
        public AttachType parentType;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 size;
        public int layer;
        public int sort;
        /// <summary>
        /// Excluded from serialization, so a deserialized model has lost this back-reference.
        /// </summary>
        [NonSerialized]
        public ASlotControllerBase controller;
        public bool isLock;
        public long elementId;
        public long spaceId;

        public abstract void Init();

        [JsonIgnore]
        public virtual Vector3 localScale
        {
            // Size is stored in thousandths of a scene unit: size (2000, 1000, 10) gives scale (2,
            // 1, 0.01).
            get { return size*0.001f; }
        }

        /// <summary>
        /// Leaves layer at 0 and skips Init, unlike the other two constructors.
        /// </summary>
        public ASlotModelBase()
        {
        } 

        public ASlotModelBase(long _selfId, long _parentId, Vector3 _position, Vector3 _size, Quaternion _rotation, long _spaceId)
        {
            parentId = _parentId;
            position = _position;
            id = _selfId;
            size = _size;
            rotation = _rotation;
            spaceId = _spaceId;
            // Puts the new slot three layers above the highest layer among registered slots.
            layer = SlotManager.Instance.CurrentLayer + 3;
            // Init runs before the derived constructor body, so it cannot see values that body
            // sets.
            Init();
        }

        public ASlotModelBase(long _selfId, Vector3 _position, Vector3 _size, Quaternion _rotation,long _spaceId)
        {
            id = _selfId;
            position = _position;
            rotation = _rotation;
            size = _size;
            spaceId = _spaceId;
            layer = SlotManager.Instance.CurrentLayer + 3;
            Init();
        }

        public void SetElementId(long id)
        {
            elementId = id;
        }

        public void SetSpaceId(long value)
        {
            spaceId = value;
        }
    }
}
