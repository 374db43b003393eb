using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 链接素材信息 - >创建单个链接素材时需要的数据.
    /// </summary>
    public class LinkElement
    {
        public Guid id;

        /// <summary>
        /// 画刷颜色.
        /// </summary>
        public Color color;
        /// <summary>
        /// 标题.
        /// </summary>

        public string title;
        /// <summary>
        /// 描述.
        /// </summary>
        public string des;

        /// <summary>
        /// 所在图层
        /// </summary>
        public int layer;

        /// <summary>
        /// 链接类型.
        /// </summary>
        public LinkType linkType;

        /// <summary>
        /// 链接值，uuid、网址等信息.
        /// </summary>
        public string linkValue;

        public Vector3 localPosition;

        /// <summary>
        /// Default footprint is 100 by 100; callers that skip it get this size rather than zero.
        /// </summary>
        public Vector2 size = new Vector2(100, 100);

        public LinkElement ()
        {
        }

        /// <summary>
        /// Only the id and brush colour are set here; title, link and position stay at their
        /// defaults until assigned.
        /// </summary>
        public LinkElement (Guid _id, Color _color)
        {
            this.id = _id;
            this.color = _color;
        }
    }
}
