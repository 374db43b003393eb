// Stand-in for PlatformSupport.Collections.Specialized's NotifyCollectionChangedEventArgs (src holds the rest of that back-port); nothing reads it.
namespace PlatformSupport.Collections.Specialized
{
    public class NotifyCollectionChangedEventArgs : System.EventArgs
    {
    }
}
