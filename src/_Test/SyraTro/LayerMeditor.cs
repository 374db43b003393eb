/*
 * Changes a slot's stacking layer among the other slots of the same controller type that share its
 * parent. Each public method gets those siblings from GetSlots, sorts them by model.layer in
 * ascending order and finds the slot's index. It then hands the existing layer numbers back out
 * through SetLayer, so the set of values in use stays the same and only their owners change. At
 * the top or bottom edge, a tip page is loaded and nothing moves. Slots whose parent type is not
 * floor, mpanel or wall get an empty sibling list, so every method returns at once for them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FENVALIX;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public static class LayerMeditor
    {
        /// <summary>
        /// Rotates the slot to the top: each slot above it takes the layer of the one below it, and
        /// the slot takes the old highest layer. For layers 1,2,3,4 with the slot at 2, the loop
        /// gives the layer-4 slot layer 3 and the layer-3 slot layer 2, and the slot then gets 4.
        /// The loop runs downward so index i-1 is read before it is rewritten.
        /// </summary>
        public static void MoveTop<T>(ASlotModelBase model) where T : ASlotControllerBase
        {
            var curSlots = GetSlots<T>(model).ToList();
            if (curSlots.Count == 0) return;
            curSlots = curSlots.OrderBy(s => s.model.layer).ToList();
            int curIndex = curSlots.IndexOf(model.controller as T);
            if (curIndex == curSlots.Count - 1)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "已经是最高层了");
                return;
            }

            int destLayer = curSlots[curSlots.Count - 1].model.layer;
            for (int i = curSlots.Count - 1; i > curIndex; i--)
            {
                curSlots[i].SetLayer(curSlots[i - 1].model.layer);
            }

            model.controller.SetLayer(destLayer);
        }

        /// <summary>
        /// Mirror of MoveTop. With layers 1,2,3,4 and the slot at 3, the slots at 1 and 2 become 2
        /// and 3, and the slot takes 1. The loop runs upward so index i+1 is read before it
        /// changes.
        /// </summary>
        public static void MoveBottom<T>(ASlotModelBase model) where T : ASlotControllerBase
        {
            var curSlots = GetSlots<T>(model).ToList();
            if (curSlots.Count == 0) return;
            curSlots = curSlots.OrderBy(s => s.model.layer).ToList();
            int curIndex = curSlots.IndexOf(model.controller as T);
            if (curIndex == 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "已经是最底层了");
                return;
            }

            int destLayer = curSlots[0].model.layer;
            for (int i = 0; i < curIndex; i++)
            {
                curSlots[i].SetLayer(curSlots[i + 1].model.layer);
            }

            model.controller.SetLayer(destLayer);
        }

        public static void MoveUp<T>(ASlotModelBase model) where T : ASlotControllerBase
        {
            var curSlots = GetSlots<T>(model).ToList();
            if (curSlots.Count == 0) return;
            curSlots = curSlots.OrderBy(s => s.model.layer).ToList();
            int curIndex = curSlots.IndexOf(model.controller as T);
            if (curIndex == curSlots.Count - 1)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "已经是最顶层了");
                return;
            }

            // Read before SetLayer runs, so the neighbour receives the slot's layer as it was
            // before the swap.
            int curLayer = model.layer;
            model.controller.SetLayer(curSlots[curIndex + 1].model.layer);
            curSlots[curIndex + 1].SetLayer(curLayer);
        }

        public static void MoveDown<T>(ASlotModelBase model) where T : ASlotControllerBase
        {
            var curSlots = GetSlots<T>(model).ToList();
            if (curSlots.Count == 0) return;
            curSlots = curSlots.OrderBy(s => s.model.layer).ToList();
            int curIndex = curSlots.IndexOf(model.controller as T);
            if (curIndex == 0)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "已经是最底层了");
                return;
            }

            int curLayer = model.layer;
            model.controller.SetLayer(curSlots[curIndex - 1].model.layer);
            curSlots[curIndex - 1].SetLayer(curLayer);
        }

        private static List<T> GetSlots<T>(ASlotModelBase model) where T : ASlotControllerBase
        {
            List<T> slots = new List<T>();
            if (model.parentType == AttachType.floor
                || model.parentType == AttachType.mpanel
                || model.parentType == AttachType.wall)
            {
                slots = SlotManager.Instance.GetSlotControllersByParentId<T>(model.parentId);
            }

            return slots;
        }
    }
}
