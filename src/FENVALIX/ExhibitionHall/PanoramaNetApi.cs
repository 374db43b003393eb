/*
 * Talks to the server about 360-degree panorama images in three groups: the images themselves, the
 * links that join one panorama to another, and anchors placed on an image. Every method follows
 * one pattern: fill a QCNetRequest with an endpoint, HTTP method and fields, set a completion
 * handler, then queue it on QCNetManager.instance. Results reach the caller only through the
 * callback. AddAnchor differs in that it also stores its reply on the TriggerModel it was given,
 * so that model's anchorBackVO is set before onComplete runs and can later be passed to
 * AnchorUpdate.
 */
using System;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class PanoramaNetApi : NetApiBase
    {
        #region VR360图片
        private string VR360_ITEM_GET = "privenia/v1/image/panorama/get";
        private string VR360_ITEM_LIST_GET = "privenia/v1/image/panorama/list";
        private string VR360_ITEM_UPDATE = "privenia/v1/image/panorama/update";
        /// <summary>
        /// Fetches one panorama image by id and hands the parsed VO to onComplete.
        /// </summary>
        public void GetItem(long id, Action<PanoramaBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = VR360_ITEM_GET;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", id);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = PanoramaBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Pages through the panoramas of a scene site. The arguments come in the order limit then
        /// page, while the fields are sent as page then limit.
        /// </summary>
        public void GetItemList(long sceneSiteId, int limit, int page, Action<VR360ListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = VR360_ITEM_LIST_GET;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("sceneSiteId", sceneSiteId);
            req.AddData("page", page);
            req.AddData("limit", limit);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = VR360ListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Posts the id and the angle string. The reply body is not read, so onComplete only
        /// signals completion.
        /// </summary>
        public void UpdateItem(long id, string angle, int sort, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = VR360_ITEM_UPDATE;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", id);
            req.AddData("angle", angle);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }
        #endregion

        #region Link
        private string PANORAMA_LINK_LIST = "privenia/v1/image/panorama/link/list";
        private string PANORAMA_LINK_UPDATE = "privenia/v1/image/panorama/link/update";

        /// <summary>
        /// Posts one link record: its id, the source image panoramaImageId, a direction string, the
        /// target linkPanoramaImageId, the target's name and enterIndex, all sent as given.
        /// </summary>
        public void UpdateLinkItem(long id, long panoramaImageId, string direction, long linkPanoramaImageId, string panoramaImageName, string enterIndex, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = PANORAMA_LINK_UPDATE;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", id);
            req.AddData("panoramaImageId", panoramaImageId);
            req.AddData("direction", direction);
            req.AddData("linkPanoramaImageId", linkPanoramaImageId);
            req.AddData("panoramaImageName", panoramaImageName);
            req.AddData("enterIndex", enterIndex);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Loads the links of one panorama; the panorama's id is sent under the key "id".
        /// </summary>
        public void GetLinkList(long panoramaNetId, Action<PanoramaLinkListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = PANORAMA_LINK_LIST;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", panoramaNetId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = PanoramaLinkListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }
        #endregion

        #region Anchor
        private string VR360_ANCHOR_ADD = "privenia/v1/panorama/anchor/add";
        private string VR360_ANCHOR_UPDATE = "privenia/v1/panorama/anchor/update";

        /// <summary>
        /// Creates an anchor on image imgId; anchorName is sent as the name field and pos as the
        /// location field.
        /// </summary>
        public void AnchorAdd(long imgId, string anchorName, string pos, string description, int type, string typeValue, TriggerModel relatedTriggerModel, Action onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = VR360_ANCHOR_ADD;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("panoramaImageId", imgId);
            req.AddData("name", anchorName);
            req.AddData("location", pos);
            req.AddData("description", description);
            req.AddData("type", type);
            req.AddData("typeValue", typeValue);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = VR360AnchorBackVO.Deserialize(result.data);
                // relatedTriggerModel is captured by the handler and must not be null, or this
                // line throws when the reply arrives. Storing the VO here gives the trigger the
                // anchor's id for later AnchorUpdate calls.
                relatedTriggerModel.anchorBackVO = backVO;
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Resends every field of backVO, keyed by backVO.id; a VO stored by AnchorAdd carries that
        /// id. onComplete is optional.
        /// </summary>
        public void AnchorUpdate(VR360AnchorBackVO backVO, Action onComplete = null)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = VR360_ANCHOR_UPDATE;
            req.httpMethods = HTTPMethods.Post;
            req.AddData("id", backVO.id);
            req.AddData("name", backVO.name);
            req.AddData("location", backVO.location);
            req.AddData("description", backVO.description);
            req.AddData("type", backVO.type);
            req.AddData("typeValue", backVO.typeValue);

            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(req);
        }
        #endregion
    }
}
