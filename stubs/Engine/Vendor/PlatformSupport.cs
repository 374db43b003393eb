// Stand-in for the event arguments of PlatformSupport.Collections.Specialized (a back-port of INotifyCollectionChanged
// whose interface file src holds): nothing reads them.
namespace PlatformSupport.Collections.Specialized
{
    public class NotifyCollectionChangedEventArgs : System.EventArgs
    {
    }
}
