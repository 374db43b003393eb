/*
 * Collection-change notification: an interface exposing the CollectionChanged event, five actions
 * numbered 0 to 4 with Add as default, and the handler delegate taking sender and event args.
 */
namespace PlatformSupport.Collections.Specialized {
    public interface INotifyCollectionChanged {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    public enum NotifyCollectionChangedAction {
        Add = 0,
        Remove = 1,
        Replace = 2,
        Move = 3,
        Reset = 4
    }

    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
