/*
 * Adds trigger broadcasts to SelectAbility. Each handler stores the collider in triggerObj and
 * sends this component under ON_TRIGGER_ENTER or ON_TRIGGER_EXIT, so listeners can read both the
 * model and the collider. A null collider is ignored.
 */
using FENVALIX.Common;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class SelectPointAbility : SelectAbility
    {
        public static string ON_TRIGGER_ENTER = "on_trigger_enter";
        public static string ON_TRIGGER_EXIT = "on_trigger_exit";

        [SerializeField]
        public ABasePointModel model;

        public Collider triggerObj;

        public void OnChildTriggerEnter(Collider other)
        {
            if (other != null)
            {
                triggerObj = other;
                NotificationCenter.Instance.SendNotification(ON_TRIGGER_ENTER, this);
            }
        }

        public void OnChildTriggerExit(Collider other)
        {
            if (other != null)
            {
                // After an exit, triggerObj still holds the collider that just left.
                triggerObj = other;
                NotificationCenter.Instance.SendNotification(ON_TRIGGER_EXIT, this);
            }
        }

    }
}
