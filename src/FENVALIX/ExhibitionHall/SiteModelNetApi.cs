/*
 * Reads 3D model data from the goods service. Query fetches one model by id and GetListInfo pages
 * through models for a slot code and type, each sending a GET and handing the deserialized reply
 * to a callback.
 */
using UnityEngine;
using RALNOZA.Manager.Net;
using BestHTTP;
using System;
using Newtonsoft.Json;

namespace FENVALIX.ExhibitionHall
{
    public class SiteModelNetApi : NetApiBase
    {
        /// <summary>
        /// 3d控件资料列表用于界面显示
        /// </summary>
        public const string GET_LIST = "goods/v1/model/get";
        /// <summary>
        /// 3d控件信息
        /// </summary>
        public const string GET_ITEM = "goods/v1/model/info";


        /// <summary>
        /// 展厅3D组件库查询3d控件信息
        /// </summary>
        /// <param name="_onComplete"></param>
        public void Query(long id, Action<SiteModelBackVO> _onComplete)
        {
            // The id is the only parameter, and the reply's data is deserialized into a single
            // SiteModelBackVO.
            QCNetRequest request = new QCNetRequest();
            request.api = GET_LIST;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("id", id);
            request.OnRequestCompleted = (req, result, json) =>
            {
                SiteModelBackVO vo = SiteModelBackVO.Deserialize(result.data);
                // The callback gets whatever Deserialize returns, with no check on the reply made
                // here.
                _onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="onComplete"></param>
        public void GetListInfo(string slotCode, string vfileType, int page, int limit, Action<SiteModelListBackVO> onComplete = null)
        {
            // Pages through models for one slot code and owner type ("user" or "public"); page and
            // limit are passed to the server unchanged.
            QCNetRequest request = new QCNetRequest();
            request.api = GET_LIST;
            request.httpMethods = BestHTTP.HTTPMethods.Get;
            // slotCode and type are passed through unchanged, with no null or empty check.
            request.AddData("slotCode", slotCode);
            request.AddData("type", vfileType);
            request.AddData("page", page);
            request.AddData("limit", limit);
            request.OnRequestCompleted = (req, result, json) =>
            {
                // The reply's data is deserialized into a list VO and passed on with no check of
                // its contents.
                SiteModelListBackVO vo = SiteModelListBackVO.Deserialize(result.data);
                onComplete?.Invoke(vo);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
