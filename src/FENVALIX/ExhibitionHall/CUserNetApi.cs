/*
 * Reads and updates the customer profile through two user/v1 routes. Each call builds one
 * QCNetRequest and hands it to QCNetManager.instance.
 */
using System;
using RALNOZA.Manager.Net;
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class CUserNetApi : NetApiBase
    {
        /// <summary>
        /// 获取用户信息接口
        /// </summary>
        public const string GET_CUSTOMERINFO = "user/v1/customer/info/get";
        /// <summary>
        /// 更新用户信息
        /// </summary>
        public const string UPDATE_CUSTOMERINFO = "user/v1/customer/info/update";


        /// <summary>
        /// 获取用户信息
        /// </summary>
        public void GetUserInfo(Action<CUserBackVO> onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Get;
            request.api = GET_CUSTOMERINFO;
            request.OnRequestCompleted = (req, updateResult, updateJson) =>
            {
                // The profile comes back as a CUserBackVO, not as the UserBackVO class defined in
                // this namespace.
                var backVO = CUserBackVO.Deserialize(updateResult.data);
                onComplete?.Invoke(backVO);
            };
            QCNetManager.instance.Add(request);
        }

        /// <summary>
        /// 更新用户信息
        /// </summary>
        public void UpdateUserInfo(string nikeName, string email, string info, string avatar, Action onComplete)
        {
            QCNetRequest request = new QCNetRequest();
            request.httpMethods = HTTPMethods.Post;
            request.api = UPDATE_CUSTOMERINFO;
            // The four values are posted under nickName, email, info and avatar; the parameter
            // spelled nikeName is the one mapped to the nickName key.
            request.AddData("nickName", nikeName);
            request.AddData("email", email);
            request.AddData("info", info);
            request.AddData("avatar", avatar);
            request.OnRequestCompleted = (req, updateResult, updateJson) =>
            {
                // No profile is returned here. To see the stored values, call GetUserInfo after
                // this callback.
                onComplete?.Invoke();
            };
            QCNetManager.instance.Add(request);
        }
    }
}
