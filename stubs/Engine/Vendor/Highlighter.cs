// Stand-in for HighlightingSystem's Highlighter component (the glow around objects): keeps the constant and hover state the code
// sets, draws nothing; the enums are src's own. HoverRaycaster does the host's part of the hover demo.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool overlay;
        public bool constant;
        public Color constantColor = Color.cyan;
        int hoverFrame = -1;

        /// <summary>The hover glow's colour; it lasts the frame it was asked in (the host asks each frame the pointer stays).</summary>
        public Color hoverColor { get; private set; }
        public bool hovered => hoverFrame == Time.frameCount;

        public void ConstantOnImmediate(Color color)
        {
            constantColor = color;
            constant = true;
        }

        public void ConstantOn(float time) { constant = true; }

        public void ConstantOff(float time) { constant = false; }

        public void Hover(Color color)
        {
            hoverColor = color;
            hoverFrame = Time.frameCount;
        }
    }

    /// <summary>The host's part of the hover demo: each frame a ray from the mouse through Camera.main; what it hits is sent as
    /// OnHover(RaycastHit) to this object's handlers (wired in src/Resources/HighlighterHover.json).</summary>
    public class HoverRaycaster : MonoBehaviour
    {
        void Update()
        {
            Camera cam = Camera.main;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                SendMessage("OnHover", hit, SendMessageOptions.DontRequireReceiver);
        }
    }
}
