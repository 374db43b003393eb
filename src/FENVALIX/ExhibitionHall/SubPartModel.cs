/*
 * Slot model for an object that already exists in the scene. It is saved as a hierarchy path and
 * resolved back to the GameObject on first access.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class SubPartModel : ASlotModelBase
    {
        public override string SlotType { get { return "SubPart"; } }

        public string hierarchicalPath;

        [JsonIgnore]
        public GameObject gameObject
        {
            get
            {
                // Searches the scene only when the cache is empty, as after deserialization, or
                // when the cached object has been destroyed.
                if(_gameObject == null)
                {
                    _gameObject = GameObject.Find(hierarchicalPath);
                }
                return _gameObject;
            }
            set { _gameObject = value; }
        }

        [JsonIgnore]
        private GameObject _gameObject;

        public SubPartModel()
        {

        }

        public SubPartModel(long id, GameObject gameObject, long spaceId)
        {
            this.spaceId = spaceId;
            this.id = id;
            this.gameObject = gameObject;
            this.hierarchicalPath = ExhibitionHallTool.GetGameObjectPath(gameObject.transform);
        }

        public override void Init()
        {

        }
    }
}
