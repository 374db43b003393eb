namespace BestHTTP
{
    public interface IProtocol
    {
        /// <summary>
        /// This property's value determines that this protocol can be recycled or not.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// This function called every frame and here the protocol must call the callbacks on the queued up events.
        /// </summary>
        void HandleEvents();
    }
}
