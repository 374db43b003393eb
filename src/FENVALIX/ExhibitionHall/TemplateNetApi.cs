/*
 * Template for a CRUD-style API client. Each request method creates a QCNetRequest, sets one of
 * the path constants and a GET or POST method, adds data, registers a completion callback, and
 * queues the request on QCNetManager.instance. The callbacks invoke onComplete with null, so
 * callers learn only that the request completed, not what it returned. The path constants follow
 * the same naming pattern for add, update, get, list and remove.
 */
using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class TemplateNetApi
    {
        /// <summary>
        /// 添加或修改
        /// </summary>
        public const string ADD_API = "";

        /// <summary>
        /// 修改
        /// </summary>
        public const string UPDATE_API = "";

        /// <summary>
        /// 获取个人数据列表
        /// </summary>
        public const string LIST_API = "";

        /// <summary>
        /// 获取个人数据项
        /// </summary>
        public const string GET_API = "";

        /// <summary>
        /// 移除个人数据
        /// </summary>
        public const string REMOVE_API = "";

        /// <summary>
        /// 批量移除
        /// </summary>
        public const string BATCH_REMOVE_API = "";

        /// <summary>
        /// 获取用户数据列表
        /// </summary>
        public const string LIST_MINE_API = "";

        /// <summary>
        /// 获取我个人客户空间
        /// </summary>
        public const string LIST_CUSTOMER_API = "";

        /// <summary>
        /// 根据场景查询列表
        /// </summary>
        public const string LIST_SCENE_API = "";

        /// <summary>
        /// POST request; onComplete receives null when it completes.
        /// </summary>
        public void AddUpdate(string netId, Action<System.Object> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = ADD_API;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("", "");
            request.OnRequestCompleted = (req, result, json) =>
            {

                onComplete?.Invoke(null);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取个人数据项
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="onComplete"></param>
        public void GetItem(string netId, Action<System.Object> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = GET_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("", "");
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(null);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 获取个人数据列表
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="onComplete"></param>
        public void GetList(string netId, Action<System.Object> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = LIST_API;
            request.httpMethods = HTTPMethods.Get;
            request.AddData("", "");
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(null);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// POST request; completion is reported with null.
        /// </summary>
        public void Remove(string netId, Action<System.Object> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.api = REMOVE_API;
            request.httpMethods = HTTPMethods.Post;
            request.AddData("", "");
            request.OnRequestCompleted = (req, result, json) =>
            {
                onComplete?.Invoke(null);
            };
            QCNetManager.instance.Add(request);
        }

        public void BatchRemove()
        {

        }

        public void GetListMine()
        {

        }

        public void GetListCustomer()
        {

        }

        public void GetListScene()
        {

        }
    }

}
