/*
 * Client for archive search. SearchVfileGetList serializes the search conditions to a JSON array,
 * URI-escapes it and sends it with page and limit as a GET; NotifyServerChooseVfile posts a chosen
 * code and data id; GetVfileDetail fetches one entry by id. Each call queues its request on
 * QCNetManager.instance and, on completion, passes the deserialized result.data, or nothing for
 * the notify call, to the optional callback.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using System.Collections.Generic;
using UnityEngine;



namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 档案搜索
    /// </summary>
    public class VfileSearchNetApi : NetApiBase
    {
        /// <summary>
        /// 搜索条件
        /// </summary>
        public class TriggerSearchArg
        {
            public string vfileCategoryCode;//档案分类编码，选填
            public string schemaCode;//图式编码，选填
            /// <summary>
            /// The value to match for this condition.
            /// </summary>
            public string value;
        }

        private static readonly string GET_SEARCH_RESULT_LIST_API = "space/v1/vfile/data/list";
        private static readonly string CHOOSE_VFILE_API = "space/v1/vfile/data/choose";
        private static readonly string QUERY_VFILE_DETAIL_API = "space/v1/vfile/data/info";


        /// <summary>
        /// Each TriggerSearchArg becomes one JSON object in the dataList parameter, in list order.
        /// </summary>
        public void SearchVfileGetList(int curPage, int limit, List<TriggerSearchArg> args, Action<VfileSearchResultListBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_SEARCH_RESULT_LIST_API;
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            string strArg = JsonConvert.SerializeObject(args);
            // Escaping turns JSON punctuation into percent codes, for example "{" becomes "%7B",
            // so the array can travel as one query value.
            strArg = Uri.EscapeDataString(strArg);
            request.AddData("page", curPage);
            request.AddData("limit", limit);
            request.AddData("dataList", strArg);
            request.OnRequestCompleted = (req, result, json) =>
            {
                VfileSearchResultListBackVO resultVO = VfileSearchResultListBackVO.Deserialize(result.data);
                onComplete?.Invoke(resultVO);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 通知服务器选定档案
        /// </summary>
        /// <param name="dataId"></param>
        public void NotifyServerChooseVfile(string code, string dataId, Action onComplete = null)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = CHOOSE_VFILE_API;
            request.httpMethods = BestHTTP.HTTPMethods.Post;
            request.AddData("code", code);
            request.AddData("dataId", dataId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取档案详情
        /// </summary>
        /// <param name="dataId"></param>
        public void GetVfileDetail(string dataId, Action<SearchVfileDetailListVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = QUERY_VFILE_DETAIL_API;
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            request.AddData("dataId", dataId);
            request.OnRequestCompleted = (req, result, json) =>
            {
                SearchVfileDetailListVO resultVO = SearchVfileDetailListVO.Deserialize(result.data);
                onComplete?.Invoke(resultVO);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
