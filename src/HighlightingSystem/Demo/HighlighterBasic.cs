using UnityEngine;

namespace HighlightingSystem.Demo
{
    /// <summary>
    /// Demonstrates how to use <see cref="Highlighter.ConstantOnImmediate" />.
    /// </summary>
    public class HighlighterBasic : MonoBehaviour
    {
        public Highlighter highlighter;
        public Color color;

        private void Start()
        {
            // Runs once at Start; later changes to color are not reapplied.
            highlighter.ConstantOnImmediate(color);
        }
    }
}
