/*
 * Forwards trigger enter and exit events on this collider to the SelectPointAbility found on this
 * object or its nearest parent, which is looked up once in Start. Events are dropped when no
 * ability was found or before Start has run.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 偏移方向碰撞体;
    /// </summary>
    public class XWTriggerPoint : MonoBehaviour
    {
        private SelectPointAbility ablity;

        private void Start()
        {
            ablity = GetComponentInParent<SelectPointAbility>();
        }

        public void OnTriggerEnter(Collider other)
        {
            if(ablity == null)
            {
                return;
            }
            if (other != null)
            {
                ablity.OnChildTriggerEnter(other);
            }
        }
        public void OnTriggerExit(Collider other)
        {
            if (ablity == null)
            {
                return;
            }
            if (other != null)
            {
                ablity.OnChildTriggerExit(other);
            }
        }
    }
}
