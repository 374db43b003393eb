/*
 * Command pair for undo and redo: Execute applies the change, UnExecute reverses it.
 */
namespace CommandUndoRedo {
    public interface ICommand {
        void Execute();
        void UnExecute();
    }
}
