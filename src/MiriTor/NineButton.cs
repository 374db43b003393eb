/*
 * A pooled UI button that toggles between two child objects named "Select" and "UnSelect" and
 * reports its stored argument when clicked. Init looks up those children, starts the button
 * unselected and registers it with a NineButtonGroup on its parent, adding one if none exists, so
 * sibling buttons share one group. A click first has the group unselect every sibling, then shows
 * this button's selected state and invokes onSelect with the argument given to Init.
 */
using System;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiriTor
{
    
    public class NineButton : MonoBehaviour
        ,IPointerClickHandler
    {
        protected NineButtonGroup buttonGroup;
        protected GameObject selectTrans;
        protected GameObject unSelectTrans;

        protected Text selectText;
        protected Text unSelectText;

        protected object args;
        protected object parentObj;
        public Action<object> onSelect;

        public object GetData()
        {
            return args;
        }


        /// <summary>
        /// Buttons under the same parent find the same group, and the first button to initialise
        /// creates it. Calling Init again on a reused button registers it with the group again.
        /// </summary>
        public virtual void Init(object args,Action<object> onComplete)
        {
            selectTrans = transform.Find("Select").gameObject;
            unSelectTrans = transform.Find("UnSelect").gameObject;
            selectText = selectTrans?.GetComponentInChildren<Text>();
            unSelectText = unSelectTrans?.GetComponentInChildren<Text>();

            this.args = args;
            this.onSelect = onComplete;

            UnSelect();

            buttonGroup = transform.parent.GetComponent<NineButtonGroup>();
            if (buttonGroup == null)
            {
                buttonGroup = transform.parent.gameObject.AddComponent<NineButtonGroup>();
            }

            buttonGroup?.Register(this);
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log(transform.name);
            // Select unselects every registered button, this one included, so the two SetActive
            // calls after it must run later to leave only this button selected.
            buttonGroup.Select(this);
            selectTrans?.SetActive(true);
            unSelectTrans?.SetActive(false);
            onSelect?.Invoke(args);
        }

        public void UnSelect()
        {
            selectTrans?.SetActive(false);
            unSelectTrans?.SetActive(true);
        }

        /// <summary>
        /// Drops the group, argument, parent and callback references before returning the object to
        /// the pool, so a reused button needs Init again.
        /// </summary>
        public virtual void UnLoadItem()
        {
            buttonGroup = null;
            args = null;
            parentObj = null;
            onSelect = null;
            PoolManager.Instance.UnLoadItem(gameObject);
        }


        public virtual void SetParent(object obj)
        {
            parentObj = obj;
        }
    }
}
