/*
 * Forwards the two volume sliders to the audio manager. Each change of bgSlider or effectSlider is
 * passed unchanged to the matching background or effect volume setter, with no scaling or clamping
 * here.
 */
using UnityEngine;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class VolumSettingWin : MonoBehaviour
    {
        public Slider bgSlider;
        public Slider effectSlider;

        private void Start()
        {
            bgSlider.onValueChanged.AddListener(ChangeBgAudioVolum);
            effectSlider.onValueChanged.AddListener(ChangeEffectAudioVolum);
        }

        private void ChangeBgAudioVolum(float value)
        {
            MonoSingleton<AudioManager>.Instance.ChangeBgAudioVolum(value);
        }

        private void ChangeEffectAudioVolum(float value)
        {
            MonoSingleton<AudioManager>.Instance.ChangeEffectAudioVolum(value);
        }
    }

}
