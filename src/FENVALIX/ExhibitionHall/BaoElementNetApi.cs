/*
 * Wraps the kwhy/v1 unit, gram, owner and praise routes as methods that each build one
 * QCNetRequest, fill in its route, HTTP method and parameters, and hand it to
 * QCNetManager.instance. Every completion callback except the one in AddElementLikeData
 * deserializes result.data into the matching back VO and invokes the caller's callback, skipping
 * it when null. The back VOs are ElementBackVO, MyElementListBackVO, BaoElementListBackVO,
 * BaoElementBackVO and BaoMyElementBackVO. The class keeps no state between calls, so the methods
 * can be called in any order.
 */
using System;
using RALNOZA.Manager.Net;
using BestHTTP;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// Holds only route constants and request builders; the public constants can also be read
    /// directly by other classes.
    /// </summary>
    public class BaoElementNetApi : NetApiBase
    {
        //我的账号

        /// <summary>
        /// 我的藏品库新增接口
        /// </summary>
        public const string MY_ELEMENT_ADD = "kwhy/v1/unit/owner/add";
        /// <summary>
        /// 我的藏品库列表接口
        /// </summary>
        public const string MY_ELEMENT_LIST = "kwhy/v1/unit/owner/page/my";

        //车章
        /// <summary>
        /// 车章列表接口
        /// </summary>
        public const string BAO_ELEMENT_GET_LIST = "kwhy/v1/unit/gram/page";
        /// <summary>
        /// 二方元素(藏品)随机列表
        /// </summary>
        public const string BAO_ELEMENT_GET_RANDOM_LIST = "kwhy/v1/unit/gram/list/random";
        /// <summary>
        /// 二方元素(藏品)详情
        /// </summary>
        public const string BAO_ELEMENT_ITEM_GET_BY_UNIT_ID = "kwhy/v1/unit/gram/get";

        /// <summary>
        /// 车章详情
        /// </summary>
        public const string BAO_ELEMENT_ITEM_GET = "kwhy/v1/unit/gram/get/info";
        /// <summary>
        /// 我的元素详情
        /// </summary>
        public const string BAO_MY_ELEMENT_ITEM_GET = "kwhy/v1/unit/owner/get";


        //元素数据统计
        /// <summary>
        /// 元素数据统计计数更新接口
        /// </summary>
        public const string ELEMENT_DATA_INFO_GET = "kwhy/v1/unit/statistic/update";
        /// <summary>
        /// 新增元素或场景点赞数或者打赏数量
        /// </summary>
        public const string LIKE_NUM_ADD = "kwhy/v1/praise/add";


        /// <summary>
        /// 我的藏品库新增接口
        /// </summary>
        public void AddMyElement(string name,string imgUrl,string description,string appAudioText,Action<ElementBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = MY_ELEMENT_ADD;
            request.httpMethods = HTTPMethods.Post;
            // Keys differ from parameter names: name is sent as title and appAudioText as
            // audioText, so keep these keys in step with the server rather than with the parameter
            // list.
            request.AddData("title", name);
            request.AddData("imageUrl", imgUrl);
            request.AddData("description", description);
            request.AddData("audioText", appAudioText);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // The created record comes back as an ElementBackVO built from result.data.
                var info = ElementBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }


        /// <summary>
        /// 我的藏品库列表接口
        /// </summary>
        public void MyElementListGet(int page,int limit,Action<MyElementListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = MY_ELEMENT_LIST;
            request.httpMethods = HTTPMethods.Get;
            // The argument order here is (page, limit), while BaoElementGetList takes (type,
            // limit, page). Both are ints, so swapping them still compiles and asks for the wrong
            // page.
            request.AddData("page", page);
            request.AddData("limit", limit);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = MyElementListBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 藏品列表
        /// </summary>
        public void BaoElementGetList(BaoElementType type, int limit, int page,Action<BaoElementListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = BAO_ELEMENT_GET_LIST;
            request.httpMethods = HTTPMethods.Get;
            // When type is None, the type field is left out entirely, so the server applies no type
            // filter.
            if (type !=  BaoElementType.None) {
                // Any other value is cast to int, so the server receives the enum's number; a
                // member whose value is 2 is sent as type=2.
                request.AddData("type", (int)type);
            }
            request.AddData("page", page);
            request.AddData("limit", limit);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = BaoElementListBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 藏品随机列表
        /// </summary>
        public void BaoElementGetRandomList(int limit, Action<BaoElementListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = BAO_ELEMENT_GET_RANDOM_LIST;
            request.httpMethods = HTTPMethods.Get;
            // Only limit is sent; the random route gets no page or type parameter.
            request.AddData("limit", limit);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = BaoElementListBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 新增元素或场景点赞数量
        /// </summary>
        public void AddElementLikeData(ElementType type, long unitId, Action onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = LIKE_NUM_ADD;
            request.httpMethods = HTTPMethods.Post;

            request.AddData("unitId", unitId);//唯一标识  /元素ID/车章ID
            // BaoElementGetList casts its enum to int, but here the ElementType value is passed as
            // the enum itself. How AddData encodes an enum therefore decides what the server
            // receives.
            request.AddData("type", type);//类型
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                // The callback carries nothing from result; it only reports back to the caller.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 根据车章ID获取车章详情
        /// </summary>
        public void BaoElementGet(long baoElementId, Action<BaoElementBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = BAO_ELEMENT_ITEM_GET;
            request.httpMethods = HTTPMethods.Get;
            // Looks the record up by id on gram/get/info. BaoElementGetByUnitId uses a different
            // route and the key unitId, but fills the same BaoElementBackVO.
            request.AddData("id", baoElementId);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = BaoElementBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 根据UnitId获取车章详情
        /// </summary>
        public void BaoElementGetByUnitId(long unitId, Action<BaoElementBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = BAO_ELEMENT_ITEM_GET_BY_UNIT_ID;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("unitId", unitId);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = BaoElementBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// Internal, so only code in the same assembly can call it. The unitId argument is sent
        /// under the key ownerUnitId to the owner/get route and parsed as a BaoMyElementBackVO.
        /// </summary>
        internal void BaoMyElementGet(long unitId, Action<BaoMyElementBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = BAO_MY_ELEMENT_ITEM_GET;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("ownerUnitId", unitId);
            request.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var info = BaoMyElementBackVO.Deserialize(result.data);
                onComplete?.Invoke(info);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
