/*
 * Exposes the ulong invocation id by which a hub message is identified.
 */
namespace BestHTTP.SignalR.Messages {
    public interface IHubMessage {
        ulong InvocationId { get; }
    }
}
