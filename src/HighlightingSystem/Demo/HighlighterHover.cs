using UnityEngine;

namespace HighlightingSystem.Demo
{
    /// <summary>
    /// Hover demonstration.
    /// </summary>
    public class HighlighterHover : MonoBehaviour
    {
        public Color hoverColor = Color.red;

        /// <summary>
        /// Highlights the game object under cursor.
        /// </summary>
        /// <param name="hitInfo">Info about where we ray-casted.</param>
        public void OnHover(RaycastHit hitInfo)
        {
            Transform objectHit = hitInfo.collider.transform;

            if(objectHit == null) return;
        
            // Searches this object and its parents, so colliders on child objects still reach the
            // Highlighter.
            Highlighter h = objectHit.GetComponentInParent<Highlighter>();
        
            // Objects without one are ignored.
            if (h == null) return;

            h.Hover(hoverColor);
        }
    }
}
