/*
 * Holds a wall board's world transform, a fresh GUID for each constructed instance, and the scene
 * path of the object it was placed under.
 */
using System;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class WallBoardModel : ASlotModelBase
    {
        public string parentPath;
        
        public Guid guid;

        public override string SlotType => "WallBoard";

        public WallBoardModel() { }
        public WallBoardModel(long _id,long _spaceId, Vector3 _pos, Vector3 _normalVec, Transform parent) : base(_id, 0, _pos, Vector3.one, Quaternion.identity, _spaceId)
        {
           // GetComponentsInParent lists the parent first and the root last, so reversing gives a
           // root-first path such as "Hall/Wall/Board".
           this.parentPath = string.Join("/", parent.GetComponentsInParent<Transform>().Select(t => t.name).Reverse().ToArray());
           this.guid = Guid.NewGuid();
        }

        public override void Init()
        {

        }

        /// <summary>
        /// Takes world position, rotation and scale, so the values are all in world space.
        /// </summary>
        public void SetTransform(Transform trans)
        {
            position = trans.position;
            rotation = trans.rotation;
            size = trans.lossyScale;
        }

    }
}
