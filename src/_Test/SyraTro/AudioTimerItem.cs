/*
 * Holds only the static prefab name of an audio timer item.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace _Test.SyraTro
{
    public class AudioTimerItem : MonoBehaviour
    {
        public static string PrefabName = "AudioItemTimer";
    }
}
