/*
 * Common base for the collect list rows, holding the shown record and an UnLoad that derived rows
 * override.
 */
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace _Test.SyraTro
{
    public class CollectItemBase:MonoBehaviour
    {
        public CollectBackVO collectBackVO;
        
        /// <summary>
        /// Does nothing here; each row type supplies its own cleanup and pool return.
        /// </summary>
        public virtual void UnLoad()
        {

        }
    }
}
