// Stand-in for the engine's uGUI drawing side: Canvas, CanvasGroup and UnityEngine.UI's Graphic, Text, Image, RawImage, LayoutElement, GraphicRaycaster (no drawing, real hit tests).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Flags]
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public AdditionalCanvasShaderChannels additionalShaderChannels;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        /// <summary>Whether the groups above a transform let it react (interactable) or be hit (blocksRaycasts), as the engine combines them.</summary>
        internal static bool Allows(Transform t, bool forRaycast)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!(forRaycast ? g.blocksRaycasts : g.interactable)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public bool raycastTarget = true;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Takes the sprite's pixel size as is. Unity divides it by the image's pixels per
            // unit, which is 1 with default settings.
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
    }

    /// <summary>Hits the graphics of its canvas under a screen point, topmost (last drawn) first.</summary>
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Hits follow reverse hierarchy order, with no camera, culling or depth. Unity's
            // raycaster sorts by render depth, uses the canvas's event camera, and skips culled
            // graphics and those of nested canvases.
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                if (!CanvasGroup.Allows(g.transform, true)) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, null)) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, worldPosition = g.transform.position, worldNormal = g.transform.rotation * Vector3.back });
            }
        }
    }
}
