/*
 * Authentication outcome callbacks: a failure passes the provider and a reason string, a success
 * passes only the provider.
 */
namespace BestHTTP.SignalRCore {
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);

    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
