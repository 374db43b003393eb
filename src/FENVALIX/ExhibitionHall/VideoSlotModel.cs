/*
 * Holds a video slot's URL and the common slot transform data, with one setter for each.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class VideoSlotModel : ASlotModelBase
    {
        public string videoUrl;
        public override string SlotType => "Video";
        public VideoSlotModel() { }
        public VideoSlotModel(long id, long parentId, long spaceId, string url, Vector3 position, Quaternion rotate, Vector3 size) : base(id, parentId, position, size, rotate, spaceId)
        {
        }

        public override void Init()
        {
           
        }

        /// <summary>
        /// The local scale is size × 0.001, so a width of 1920 gives 1.92.
        /// </summary>
        public override Vector3 localScale => size * 0.001f;

        public void SetPosition(Vector3 pos)
        {
            this.position = pos;
        }

        public void SetRotate(Quaternion rotate)
        {
            this.rotation = rotate;
        }

        public void SetSize(Vector3 size)
        {
            this.size = size;
        }

        public void SetUrl(string url)
        {
            this.videoUrl = url;
        }
    }
}
