// Stand-in for HighlightingSystem's Highlighter component (the outline/overlay glow): keeps the highlight state the code
// sets; nothing is drawn. The enums are the project's own (src/HighlightingSystem).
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
