/*
 * Reasons a request may be sent again: none, reconnect, or server or proxy authentication.
 */
namespace BestHTTP
{
    enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
