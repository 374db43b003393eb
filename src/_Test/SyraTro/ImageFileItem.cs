/*
 * Lists one image file by name as a pooled row; releasing the pointer over it reports the row to
 * its ImgBackPage through OnFileSelect.
 */
using System;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class ImageFileItem:MonoBehaviour,IPointerUpHandler, IPoolItem
    {
        public static string PrefabName = "Items/ImgFileItem";
        public Text fileNameText;
        public ImgBackVO imgBackVO;
        private Action<ImageFileItem> onSelectAction;
        private ImgBackPage parentPage;

        /// <summary>
        /// Resets localScale to one as well as filling the name, so the row is shown at normal size
        /// each time it is reused.
        /// </summary>
        public void Init(ImgBackPage parentPage,ImgBackVO imgBackVO)
        {
            this.parentPage = parentPage;
            this.imgBackVO = imgBackVO;
            fileNameText.text = this.imgBackVO.name;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Fires on pointer release, passing the whole row so the page can read imgBackVO from it.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            parentPage.OnFileSelect(this);
        }

        /// <summary>
        /// Clears the record before the row goes back to the pool.
        /// </summary>
        public void UnLoad()
        {
            imgBackVO = null;
            PoolManager.Instance.UnLoadItem(gameObject);
        }
    }
}
