/*
 * Shared singleton state for the pages: the rotate path they replay, a slot-created flag and the
 * selected image slot the front view moves to.
 */
using FENVALIX;
using FENVALIX.ExhibitionHall;
using UnityEngine;

namespace _Test.SyraTro
{
    public class FenleRioHelper : Singleton<FenleRioHelper>
    {
        public RotatePathController rotatePathCtrl;
        public bool SlotCreated { get; internal set; }
        public QJImageSlotController CurSelectImageSlot { get; internal set; }
    }
}
