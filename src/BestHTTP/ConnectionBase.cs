namespace BestHTTP
{
    /// <summary>
    /// Internal delegate used in connection recycling/queuing chain.
    /// </summary>
    delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    /// <summary>
    /// The connection lifecycle; WaitForRecycle and Free relate to reuse, and Closed ends it.
    /// </summary>
    enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed,
    }
}
