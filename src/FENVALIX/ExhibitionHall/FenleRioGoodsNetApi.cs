/*
 * Client calls for goods collection lists. Each method builds a GET QCNetRequest, adds its query
 * parameters, and queues it on QCNetManager.instance. The call returns at once; when the request
 * completes, result.data is deserialized into a FenleRioGoodsListBackVO and passed to onComplete
 * if one was given.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 下光网络请求接口
    /// </summary>
    public class FenleRioGoodsNetApi : NetApiBase
    {
        private static readonly string GET_GOODS_COLLECT_LIST_RANDOM = "common/v1/goods/collect/list/random";
        private static readonly string GET_GOODS_LIST_PAGE = "common/v1/goods/collect/list";

        /// <summary>
        /// 查询随机列表
        /// </summary>
        /// <param name="limit">数量</param>
        /// <param name="onComplete"></param>
        public void GetGoodsRandomList(int limit, Action<FenleRioGoodsListBackVO> onComplete)
        {
            // Asks for up to limit randomly chosen entries; no page parameter is sent.
            QCNetRequest request = new QCNetRequest();
            request.api = GET_GOODS_COLLECT_LIST_RANDOM;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("limit", limit);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(FenleRioGoodsListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 分页查询列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="onComplete"></param>
        public void GetGoodsListPage(int page, int limit, Action<FenleRioGoodsListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_GOODS_LIST_PAGE;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("page", page);
            request.AddData("limit", limit);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(FenleRioGoodsListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(request);
        }
    }

}
