/*
 * Group of trigger components: Register and Unregister report success as bool, selection can be
 * handled silently, and removal can optionally destroy trigger GameObjects.
 */
namespace Library.Com.QJ.Manager.UI.Components
{
    public interface ITriggerGroup<T> where T : AInteractableTriggerComponent
    {
        bool Register(T component);
        bool Unregister(T component);
        void HandleToggleSelected(T selectedComponent, bool isSilent);
        void RemoveAllTriggers(bool shouldDestroyTriggerGameObject);
    }
}
