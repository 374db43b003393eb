/*
 * Pairs a deletion kind with the id, kept as a string, of the item to delete.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 删除素材的模型
    /// </summary>
    public class DeleteModel
    {
        public string netId;
        public DeleteModelType delType;

        public DeleteModel(DeleteModelType _delType, string id)
        {
            netId = id;
            delType = _delType;
        }
    }
}
