/*
 * Draggable item holding read-only drag data, with setters for data, behaviour and whether
 * dragging is allowed.
 */
namespace Library.Com.QJ.Manager.UI.Components
{
    public interface IQJDraggable
    {
        object dragData { get; }
        void SetDragBehaviour(IDragBehaviour behavior);
        void SetDragData(object data);
        void SetDraggable(bool isDraggable);
    }
}
