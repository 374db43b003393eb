/*
 * Edits a trigger area on a 2D map: a rectangle image framed by draggable corner points. Init
 * places it from the TriggerModel, using position times 100 and size as the image scale. Dragging
 * a corner resizes and recenters the rectangle; dragging the body through CommodityMapMoveAbility
 * moves it. Each change is pushed to the TriggerSlotController found by the model's id, with
 * position scaled back by 0.01.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class CommodityMap : MonoBehaviour
    {
        public List<UICommodityPoint> points;
        public RectTransform commodityImg;

        public TriggerModel model;
        private float ratio;
        void Awake()
        {
            GetComponentInChildren<CommodityMapMoveAbility>().OnMove += OnUpdatePosition;

            foreach (UICommodityPoint p in points)
            {


                p.OnDragEvent += UpdateSize;
                p.OnDragEvent += UpdatePosition;
                // Neighbours are matched by exact float equality of world x (or y), so corners
                // must be precisely aligned at Awake. A corner with no match gets null.
                p.xNearPoint = points.Find(point =>
                {
                    return  (point != p) && (point.transform.position.x == p.transform.position.x);
                });
                p.yNearPoint = points.Find(point =>
                {
                    return (point != p) && (point.transform.position.y == p.transform.position.y);
                });
            }
        }

        public void Selected(bool selected)
        {
            foreach (UICommodityPoint p in points)
            {
                p.gameObject.SetActive(selected);
            }
        }

        public void UpdateSize()
        {
            // Needs at least four points, with points[0] to points[3] spanning the width and
            // points[0] to points[1] spanning the height.
            float width = Vector2.Distance(points[0].transform.position, points[3].transform.position);
            float height = Vector2.Distance(points[0].transform.position, points[1].transform.position);

            Vector2 size = new Vector2(width, height);

            // Parenting to the root first makes localScale relative to the root. SetParent keeps
            // world scale when re-parenting back, so localScale changes, and that adjusted value
            // is what gets reported.
            commodityImg.SetParent(transform.root);
            commodityImg.localScale = size;
            commodityImg.SetParent(transform);
            OnUpdateSize(commodityImg.localScale);
        }

        public void UpdatePosition()
        {
            // The center is the average of the corner world positions. For example, corners (0,0),
            // (0,2), (4,2) and (4,0) give (2,1).
            Vector3 position = Vector3.zero;
            foreach (UICommodityPoint p in points)
            {
                position += p.transform.position;
                // Children are detached so that moving this transform does not carry them along;
                // they are reattached afterwards and the image is recentered.
                p.transform.SetParent(transform.root); 
            }
            commodityImg.transform.SetParent(transform.root);

                // Needs a non-empty points list, since the sum is divided by the count.
                position /= points.Count;

            transform.position = position;

            commodityImg.transform.SetParent(transform);
            foreach (UICommodityPoint p in points)
            {
                p.transform.SetParent(transform);
            }
            commodityImg.transform.localPosition = Vector3.zero; 
            OnUpdatePosition();
        }

        public void Init(TriggerModel model,float ratio)
        {
            this.ratio = ratio;
            this.model = model;

            commodityImg.localScale = model.size;
            commodityImg.GetComponent<Image>().color = model.color;

            // The map uses 100 units per model unit; OnUpdatePosition reverses this with 0.01.
            transform.localPosition = model.position * 100;
            for (int i = 0; i < points.Count; i++)
            {
                points[i].Init(model.size);
            }
        }

        public void OnUpdatePosition()
        {
            TriggerSlotController slotNetController = SlotManager.Instance.GetSlotController<TriggerSlotController>(model.id);

            // For example, localPosition (250, -100, 5) becomes (2.5, -1, 0); z is always dropped.
            Vector3 position = transform.localPosition * 0.01f;
            position = position.SetZ(0); 
            slotNetController.UpdatePosition(position);
        }

        private void OnUpdateRotation(Quaternion rotation)
        {
        }

        /// <summary>
        /// Skips silently when no controller exists for model.id.
        /// </summary>
        private void OnUpdateSize(Vector3 scale)
        {
            TriggerSlotController slotNetController = SlotManager.Instance.GetSlotController<TriggerSlotController>(model.id);
            if (slotNetController != null)
            {
                slotNetController.UpdateScale(scale);
            }
        }
    }
}
