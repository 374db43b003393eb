/*
 * Seven connection states numbered 0 to 6, so a default-initialized value is Initial.
 */
namespace BestHTTP.SignalRCore {
    public enum ConnectionStates {
        Initial = 0,
        Authenticating = 1,
        Negotiating = 2,
        Redirected = 3,
        Connected = 4,
        CloseInitiated = 5,
        Closed = 6
    }
}
