/*
 * Shows one video category tab: after the base Init it writes the category name into the text
 * under both the selected and the unselected parts.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System;
using MiriTor;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// 视频列表中的分类选项卡
    /// </summary>
    public class VideoListPageTypeItem : NineButton
    {
        VideoTypeBackVO data;
        public static readonly string ItemName = "Items/VideoListPageTypeItem";
        public override void Init(object args, Action<object> onComplete)
        {
            base.Init(args, onComplete);
            // args must be a VideoTypeBackVO; anything else leaves data null and the next line
            // throws.
            this.data = args as VideoTypeBackVO;
            selectTrans.GetComponentInChildren<Text>().text = data.name;
            unSelectTrans.GetComponentInChildren<Text>().text = data.name;
        }
    }
}
