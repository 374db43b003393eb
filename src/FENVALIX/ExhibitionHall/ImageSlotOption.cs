/*
 * Selectable image choice for a slot, identified by a Guid and carrying a copyable record of the
 * backing image.
 */
using System;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class ImageSlotOption : IEquatable<ImageSlotOption>
    {
        public Guid optionId;
        public string title;
        public BackImageVO image;

        public ImageSlotOption(Guid _optionId, string _title,BackImageVO _image)
        {
            optionId = _optionId;
            title = _title;
            image = _image;
        }

        /// <summary>
        /// Equality and hashing use only optionId, so options with the same id but different titles
        /// or images count as equal.
        /// </summary>
        public bool Equals(ImageSlotOption option)
        {
            return optionId == option.optionId;
        }

        public override int GetHashCode()
        {
            return optionId.GetHashCode();
        }

        public ImageSlotOption Clone()
        {
            return new ImageSlotOption(optionId, title, image.Clone());
        }
    }

    public class BackImageVO
    {
        public string name;//图片名称
        public long id;//图片ID
        public string imageUrl;//原图
        public int width;
        public int height;
        public string imgType;
        public BackImageVO Clone()
        {
            // Shallow copy. Every field is a string or int, so changing the copy leaves the source
            // unchanged.
            return base.MemberwiseClone() as BackImageVO;
        }
    }
}
