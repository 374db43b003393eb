namespace BestHTTP
{
    /// <summary>
    /// The possible states of a request.
    /// </summary>
    public enum HTTPRequestStates
    {
        /// <summary>
        /// Finished, Error, Aborted, ConnectionTimedOut and TimedOut are end states.
        /// </summary>
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
