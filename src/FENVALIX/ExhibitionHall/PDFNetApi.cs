/*
 * Queries documents from the server: a paged list filtered to PDF files, and a single document by
 * id. Both build a GET QCNetRequest, queue it on QCNetManager.instance and pass the deserialized
 * reply data to the callback.
 */
using System;
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class PDFNetApi : NetApiBase
    {
        private const string GET_LIST = "privenia/v1/doc/list";
        private const string GET_ITEM = "privenia/v1/doc/get";

        /// <summary>
        /// page and limit are passed through unchanged.
        /// </summary>
        public void GetList(int page, int limit, Action<PDFListBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = GET_LIST;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("page", page);
            req.AddData("limit", limit);
            // The suffix field restricts the list to pdf documents.
            req.AddData("suffix", "pdf");
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = PDFListBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }

        /// <summary>
        /// Fetches one document by its server id and hands the result of PDFBackVO.Deserialize to
        /// onComplete.
        /// </summary>
        public void GetItem(long netId, Action<PDFBackVO> onComplete)
        {
            QCNetRequest req = new QCNetRequest();
            req.api = GET_ITEM;
            req.httpMethods = HTTPMethods.Get;
            req.AddData("id", netId);
            req.OnRequestCompleted = (QCNetRequest req, QCResultVO result, string json) =>
            {
                var backVO = PDFBackVO.Deserialize(result.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(req);
        }
    }
}
