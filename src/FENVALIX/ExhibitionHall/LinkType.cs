/*
 * Names each kind of link action as a string constant whose value is a Chinese display label. Any
 * comparison against these constants depends on the exact label text, so editing a label changes
 * which stored values match.
 */
using FENVALIX.Common;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class LinkType
    {
        /// <summary>
        /// The value used when no action has been chosen.
        /// </summary>
        public const string UnSelect = "未选择";
        public const string JumpInSite = "站内跳转";
        public const string JumpOutSite = "站外跳转";
        public const string PlayAudio = "播放音频";
        public const string PlayVideo = "播放视频";
        public const string OpenVfile = "打开vfile";
        public const string OpenBfile = "打开bfile";
        public const string StartExperiencePath = "开启体验路径";
        public const string LoadModel = "加载模型";
        public const string UnloadModel = "卸载模型";
        public const string UnloadSceneVfile = "卸载场景vfile";
        public const string OpenPDF = "打开pdf文档";
        public const string LinkSceneImg = "关联景图";
        public const string LinkHideImg = "关联隐图";
        public const string Search = "搜索";
        public const string ElementShow2d = "2D展示单元信息";
        public const string Connect360Img = "关联360图片";
    }
}
