/*
 * Lists and queries uploaded images and the public image list. The two Mine methods hit the same
 * list endpoint and differ only in whether they filter by id or by parentId. GetPublicImgList uses
 * a separate endpoint with paging alone. The list calls decode result.data into an ImgListBackVO,
 * while Query returns the raw QCResultVO.
 */
using BestHTTP;
using RALNOZA.Manager.Net;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 自己的上传图片接口
    /// </summary>
    public class KwaImageApi : NetApiBase
    {
        //添加
        public const string KWA_IMAGE_ADD = "privenia/v1/kwaimage/add";
        //修改
        public const string KWA_IMAGE_UPDATE = "privenia/v1/kwaimage/update";
        //自己列表
        public const string KWA_IAMGE_LIST = "privenia/v1/kwaimage/list";

        public const string KWA_IMAGE_GET = "privenia/v1/kwaimage/get";
        //删除指定图片
        public const string KWA_IMAGE_REMOVE = "privenia/v1/kwaimage/remove";
        //批量删除
        public const string KWA_IMAGE_BATCH_REMOVE = "privenia/v1/kwaimage/batch/remove";
        //获取公共图片
        public const string KWA_COMMON_IAMGE_LIST = "privenia/v1/public/image/list";
        /// <summary>
        /// Sends id as the filter key on KWA_IAMGE_LIST; page and limit are passed through without
        /// defaults.
        /// </summary>
        public void GetMineById(long id, int page, int limit, Action<ImgListBackVO> onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.api = KWA_IAMGE_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("page", page);
            _req.AddData("limit", limit);
            _req.AddData("id", id);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                // The callback is optional; the response is decoded even when it is null.
                onComplete?.Invoke(ImgListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(_req);
        }


        /// <summary>
        /// 获取我的上传图片列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="onComplete"></param>
        public void GetMineByParentId(long parentId, int page, int limit, Action<ImgListBackVO> onComplete)
        {
            // Same request as GetMineById except that the filter key is parentId. Which method to
            // call depends on whether the caller holds the image's own id or its parent id.
            QCNetRequest _req = new QCNetRequest();
            _req.api = KWA_IAMGE_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("page", page);
            _req.AddData("limit", limit);
            _req.AddData("parentId", parentId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                onComplete?.Invoke(ImgListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(_req);
        }

        /// <summary>
        /// 获取公共列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="onComplete"></param>
        public void GetPublicImgList(int page, int limit, Action<ImgListBackVO> onComplete)
        {
            // No id or parentId is sent; only the paging values go to KWA_COMMON_IAMGE_LIST.
            QCNetRequest _req = new QCNetRequest();
            _req.api = KWA_COMMON_IAMGE_LIST;
            _req.httpMethods = HTTPMethods.Get;
            _req.AddData("page", page);
            _req.AddData("limit", limit);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                onComplete?.Invoke(ImgListBackVO.Deserialize(result.data));
            };
            QCNetManager.instance.Add(_req);
        }



        /// <summary>
        /// Returns the undecoded QCResultVO so the caller can read code, message and data itself.
        /// The request is a GET on KWA_IMAGE_GET keyed by netId.
        /// </summary>
        public void Query(long netId, Action<QCResultVO> _onComplete)
        {
            QCNetRequest _req = new QCNetRequest();
            _req.httpMethods = HTTPMethods.Get;
            _req.api = KWA_IMAGE_GET;
            _req.AddData("id", netId);
            _req.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO result, string json)
            {
                _onComplete?.Invoke(result);
            };
            QCNetManager.instance.Add(_req);
        }
    }
}
