/*
 * Lets any MonoBehaviour start a timer by forwarding every argument to Timer.Register, passing
 * itself as the final argument.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public static class TimerExtensions
    {
        public static void AttachTimer(this MonoBehaviour behaviour, float duration, System.Action onComplete, System.Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false)
        {
            Timer.Register(duration, onComplete, onUpdate, isLooped, useRealTime, behaviour);
        }
    }
}
