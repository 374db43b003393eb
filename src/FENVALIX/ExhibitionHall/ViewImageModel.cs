/*
 * Plain data for a scene image. The constructor copies the id, scene site id, image id, name and
 * url from a ViewImageBackVO, leaving code, note, imgType and sceneImgId at their defaults.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class ViewImageModel
    {
        public long netId;
        public long sceneSiteId;
        public long priveniaImgId;
        public long sceneImgId;
        public string code;
        public string name;
        public string url;
        public string note;
        public string imgType;
        public ViewImageModel()
        {

        }

        public ViewImageModel(ViewImageBackVO backVO)
        {
            netId = backVO.id;
            sceneSiteId = backVO.sceneSiteId;
            // The back object's sceneImageId goes to priveniaImgId, not to sceneImgId.
            priveniaImgId = backVO.sceneImageId;
            name = backVO.name;
            url = backVO.url;
        }
   
    }
}
