/*
 * A server message reports its MessageTypes value and fills itself from already-decoded data.
 */
namespace BestHTTP.SignalR.Messages {
    public interface IServerMessage {
        MessageTypes Type { get; }
        void Parse(object data);
    }
}
