/*
 * Scene view of one panel that tints the panel's renderer from the model's HTML colour. On the
 * Windows platform only, it also adds two TextMeshPro labels: the sort number at the top edge and
 * the name at the bottom edge. The text and visibility setters do nothing while the labels are
 * absent, so they can be called on any platform and before Init.
 */
using UnityEngine;
using TMPro;
using FENVALIX.ExhibitionHall;

namespace FENVALIX.ExhibitionHall
{
    public class MPanelView : SlotViewBase
    {
        private TextMeshPro sortTextMesh;
        private TextMeshPro nameTextMesh;

        public MPanelModel model => controller.GetModel<MPanelModel>();

        private void Awake()
        {
        }

        public void SetMPanelColor(Color color)
        {
            var rendr = gameObject.GetComponent<Renderer>();
            if (rendr)
            {
                // Accessing material gives this renderer its own material instance, so the tint
                // does not spread to other objects that share the material.
                rendr.material.color = color;
            }
        }

        public void SetMPanelHtmlColor(string htmlColor)
        {
            Color color;
            // If parsing fails, e.g. on a null or malformed string, the panel falls back to white
            // instead of keeping its old colour.
            if (ColorUtility.TryParseHtmlString(htmlColor, out color))
            {
                SetMPanelColor(color);
            }
            else
            {
                SetMPanelColor(Color.white);
            }

        }

        public void SetText(string text)
        {
            if (sortTextMesh != null)
                sortTextMesh.text = text;
        }

        public void SetName(string name)
        {
            if (nameTextMesh != null)
                nameTextMesh.text = name;
        }

        public void SwitchSortIdDisplay(bool isDisplay)
        {
            // Both labels are toggled together, and only when both exist.
            if (sortTextMesh != null && nameTextMesh != null)
            {
                sortTextMesh.gameObject.SetActive(isDisplay);
                nameTextMesh.gameObject.SetActive(isDisplay);
            }
        }

        public override void Init()
        {
            base.Init();
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                // The layout below uses the collider's local size as the panel's extent.
                var panelSize = gameObject.GetComponent<BoxCollider>().size;

                GameObject textRes = GameObject.Instantiate(LoadedTextResource.GetTextRes(), gameObject.transform);

                sortTextMesh = textRes.GetComponent<TextMeshPro>();
                Rect rect = sortTextMesh.rectTransform.rect;
                // Width is the panel width divided by the label's scale, so the text box spans the
                // panel in local units; e.g. a 2-unit panel with label scale 0.1 gives a 20-unit
                // box.
                sortTextMesh.rectTransform.sizeDelta = new Vector2(Mathf.Abs(panelSize.x / sortTextMesh.transform.localScale.x), sortTextMesh.rectTransform.sizeDelta.y);

                // Places the sort label at the top: y is half of (panel height minus label height
                // minus 0.1), e.g. height 2 and label 0.4 give y = 0.75. A z of 0.004 keeps the
                // label slightly off the surface.
                sortTextMesh.transform.localPosition = new Vector3(0, (panelSize.y - rect.height - 0.1f) * 0.5f, 0.004f);
                // Mirrors the label horizontally; the width above was computed with the prefab's
                // scale before this overwrite.
                textRes.transform.localScale = new Vector3(-1, 1, 1);

                textRes.transform.localRotation = Quaternion.identity;
                //name
                GameObject nameRes = GameObject.Instantiate(Resources.Load<GameObject>("items/mpanelNameText"), gameObject.transform);
                nameTextMesh = nameRes.GetComponent<TextMeshPro>();
                rect = nameTextMesh.rectTransform.rect;
                nameTextMesh.rectTransform.sizeDelta = new Vector2(Mathf.Abs(panelSize.x / sortTextMesh.transform.localScale.x), nameTextMesh.rectTransform.sizeDelta.y);
                // Mirror image of the sort label's placement, taking the same offset below the
                // centre, e.g. y = -0.75 for the numbers above.
                nameRes.transform.localPosition = new Vector3(0, (-panelSize.y + rect.height + 0.1f) * 0.5f, 0.004f);
                nameRes.transform.localScale = new Vector3(-1, 1, 1);

                nameRes.transform.localRotation = Quaternion.identity;
            }
            // Runs on every platform, so the panel is tinted even when it has no labels.
            SetMPanelHtmlColor(controller.GetModel<MPanelModel>().htmlColor);
        }

        public override void InitAbility()
        {
        }

        public override void DestroyView()
        {
        }

        /// <summary>
        /// 缓存动态数字预设体使用
        /// </summary>
        private static class LoadedTextResource
        {
            /// <summary>
            /// Loaded once from Resources and shared by all panel views; if the asset is missing,
            /// Resources.Load returns null and the load is retried on each call.
            /// </summary>
            private static GameObject loadedTextGORes;

            public static GameObject GetTextRes()
            {
                if (loadedTextGORes == null)
                {
                    loadedTextGORes = Resources.Load<GameObject>("items/sequenceId");
                }
                return loadedTextGORes;
            }
        }
    }
}
