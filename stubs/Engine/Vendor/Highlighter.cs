// Stand-in for HighlightingSystem's Highlighter component (the glow around objects): keeps the state the code sets, draws nothing; the enums are src's own.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool overlay;
        public bool constant;
        public Color constantColor = Color.cyan;

        public void ConstantOnImmediate(Color color)
        {
            constantColor = color;
            constant = true;
        }

        public void ConstantOn(float time) { constant = true; }

        public void ConstantOff(float time) { constant = false; }

        /// <summary>A hover glow lasts the current frame only: there is nothing to keep.</summary>
        public void Hover(Color color) { }
    }
}
