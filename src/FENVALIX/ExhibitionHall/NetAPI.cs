/*
 * Collects request routes as public const strings for the user, exhibition hall, audio, file,
 * chain, image, trigger, view image, panorama space, panel and text features. The paths name a
 * route only, with no scheme or host. Being const, their values are compiled into the code that
 * uses them, so callers in other assemblies must be rebuilt after a change. The audio routes
 * repeat AudioNetApi's private constants and the customer info routes repeat CUserNetApi's, so a
 * route change has to be made in each place. GET_EXHIBITIONHALL and GET_SITEINFO_SITEID hold the
 * same path.
 */
using RALNOZA.Manager.Net;
using UnityEngine;
using UnityEngine.Networking;
using BestHTTP;
using BestHTTP.Forms;
using Newtonsoft.Json;
using RALNOZA;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// API的调用地址
    /// </summary>
    public class NetAPI
    {
        #region 用户模块打包
        // 检测登录是否授权
        public const string USER_CHECK_AUTHORIZATION = "";
        // 邮箱注册
        public const string REGISTER_EMAIL = "user/v1/customer/register/email";
        // 手机注册
        public const string REGISTER_PHONE = "user/v1/customer/register/phone";
        // 邮箱登录
        public const string LOGIN_EMAIL = "user/v1/customer/login/email";
        // 手机登录
        public const string LOGIN_PHONE = "user/v1/customer/login/phone";
        // 登录类型验证
        public const string LOGIN_TYPE_VALIDATA = "user/v1/customer/login/validate";
        // 登录验证码
        public const string LOGIN_VALIDATA_CODE= "user/v1/customer/login/send/message";
        // 获取用户信息接口
        public const string GET_CUSTOMERINFO = "user/v1/customer/info/get";
        // 更新用户信息
        public const string UPDATE_CUSTOMERINFO = "user/v1/customer/info/update";
        // 设置登录密码
        public const string SET_LOGIN_PASSWORD = "user/v1/customer/login/set/password";
        // 找回登录密码接口
        public const string FIND_LOGIN_PASSWORD= "user/v1/customer/login/send/retrieve/message";
        // 重置登录密码接口
        public const string RESET_LOGIN_PASSWORD = "user/v1/customer/login/retrieve/password";
        #endregion

        #region 展厅模块
        // 初始化展厅
        public const string INIT_EXHIBITIONHALL = "privenia/v1/site/init";
        // 更新展厅
        public const string UPDATE_EXHIBITIONHALL = "privenia/v1/site/update";
        // 展厅的列表
        public const string GET_EXHIBITIONHALL_LIST = "privenia/v1/site/list";
        // 获取展厅基本信息
        public const string GET_EXHIBITIONHALL = "privenia/v1/site/base/info";
        // 删除展厅
        public const string DELETE_EXHIBITIONHALL = "privenia/v1/site/remove";
        // 获取展厅对象
        public const string GET_SITEINFO_SITEID = "privenia/v1/site/base/info";
        // 修改展厅浏览状态
        public const string UPDATE_VIEWABLE_STATE = "privenia/v1/site/viewable/update";
        // 获取展厅网页
        public const string GET_SITEINFO_WEB = "privenia/v1/site/view/info";
        // 场景浏览页获取展厅
        public const string GET_SITEINFO_BY_VIEWCODE = "privenia/v1/site/info";
        #endregion

        #region 展厅的音频管理
        // 音频列表
        public const string GET_LIST_AUDIO = "privenia/v1/audio/list";
        // 获取item音频
        public const string GET_AUDIO = "privenia/v1/audio/get";
        // 添加音频道service
        public const string ADD_AUDIO = "privenia/v1/audio/add";
        // 更新音频
        public const string UPDATE_AUDIO = "privenia/v1/audio/update";
        // 删除音频
        public const string REMOVE_AUDIO = "privenia/v1/audio/remove";
        // 批量删除音频
        public const string REMOVE_BATCH_AUDIO = "privenia/v1/audio/batch/remove";
        // 获取通用音频
        public const string GET_COMMON_LIST_AUDIO = "privenia/v1/public/audio/list";

        // 获取Vfile列表
        public const string YFILE_LIST = "privenia/v1/yfile/list";

        // 新建MyChain
        public const string MYCHAIN_ADD = "privenia/v1/mychain/add";
        // 修改MyChain
        public const string MYCHAIN_UPDATE = "privenia/v1/mychain/update";
        // 列表查询MyChain
        public const string MYCHAIN_GET_LIST = "privenia/v1/mychain/list";
        // 单条查询MyChain
        public const string MYCHAIN_GET_ITEM = "privenia/v1/mychain/get";
        // 删除MyChain
        public const string MYCHAIN_REMOVE_ITEM = "privenia/v1/mychain/remove";
        // 批量删除MyChain
        public const string MYCHAIN_BATCH_REMOVE = "privenia/v1/mychain/batch/remove";
        #endregion

        #region 自研风格的元素内容
        /// <summary>
        /// 图像获取链接
        /// </summary>
        public const string IMAGE_ADD = "privenia/v1/image/add";
        /// <summary>
        /// Image endpoints share the "privenia/v1/image" prefix. Each path must match the server route
        /// exactly.
        /// </summary>
        public const string IMAGE_UPDATE = "privenia/v1/image/update";
        /// <summary>
        /// With add, update, get and remove, the image routes form the same five-operation set as
        /// the view image region below. There only the prefix changes, to privenia/v1/view/image,
        /// so the two sets are easy to mix up.
        /// </summary>
        public const string IMAGE_LIST = "privenia/v1/image/list";
        /// <summary>
        /// Reads a single image record; the matching view image constant is named VIEW_IMG_ITEM
        /// rather than using GET.
        /// </summary>
        public const string IMAGE_GET = "privenia/v1/image/get";
        /// <summary>
        /// Removes one image record. In this class only the audio and MyChain groups have batch
        /// removal routes, so images have none.
        /// </summary>
        public const string IMAGE_REMOVE = "privenia/v1/image/remove";

        //新增触发器;
        public const string ADD_TRIGGER = "privenia/v1/trigger/add";
        //修改触发器;
        public const string UPDATE_TRIGGER = "privenia/v1/trigger/update";
        //删除触发器;
        public const string REMOVE_TRIGGER = "privenia/v1/trigger/remove";

        #endregion

        #region 场景浏览页 - 装饰图片
        /// <summary>
        /// The view image routes sit one level deeper than the image routes, under
        /// privenia/v1/view/image, and cover add, list, update, remove and single-item reads.
        /// </summary>
        public const string VIEW_IMG_ADD = "privenia/v1/view/image/add";
        /// <summary>
        /// Lists view images; the matching single-item route is VIEW_IMG_ITEM, the last one in this
        /// group.
        /// </summary>
        public const string VIEW_IMG_LIST = "privenia/v1/view/image/list";
        public const string VIEW_IMG_UPDATE = "privenia/v1/view/image/update";
        /// <summary>
        /// Removes one view image; no batch removal route exists for view images in this class.
        /// </summary>
        public const string VIEW_IMG_REMOVE = "privenia/v1/view/image/remove";
        /// <summary>
        /// Reads one view image; it ends in ITEM, as MYCHAIN_GET_ITEM does, while the image group
        /// uses GET for the same operation.
        /// </summary>
        public const string VIEW_IMG_ITEM = "privenia/v1/view/image/get";
        #endregion

        #region 360/全景空间
        /// <summary>
        /// 查询
        /// </summary>
        public const string SPACE_INFO_GET = "privenia/v1/space/get/scene/site/id";
        /// <summary>
        /// 新增
        /// </summary>
        public const string SPACE_INFO_ADD = "privenia/v1/space/add";
        /// <summary>
        /// 修改
        /// </summary>
        public const string SPACE_INFO_UPDATE = "privenia/v1/space/update";
        #endregion

        #region 二级面板
        /// <summary>
        /// 新增
        /// </summary>
        public const string MPANEL_INFO_ADD = "privenia/v1/panel/add";
        /// <summary>
        /// 详情
        /// </summary>
        public const string MPANEL_INFO_QUERY = "privenia/v1/panel/get";
        /// <summary>
        /// 二级面板详情 根据三级面板ID查询
        /// </summary>
        public const string MPANEL_QUERY_BY_SPACE_ID = "privenia/v1/panel/get/scene/space/id";
        /// <summary>
        /// 更新
        /// </summary>
        public const string MPANEL_INFO_UPDATE = "privenia/v1/panel/update";
        #endregion

        #region 文字元素

        /// <summary>
        /// 新增文字元素
        /// </summary>
        public const string TEXT_SLOT_ADD = "privenia/v1/text/add";
        /// <summary>
        /// 文字修改
        /// </summary>
        public const string TEXT_SLOT_UPDATE = "privenia/v1/text/update";
        /// <summary>
        /// 删除文字元素
        /// </summary>
        public const string TEXT_SLOT_DELETE = "privenia/v1/text/remove";
        #endregion

    }
}
