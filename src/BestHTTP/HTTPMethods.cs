namespace BestHTTP
{
    /// <summary>
    /// The HTTP methods a request can be sent with.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// The declared order fixes the byte values, so appending is the only change that keeps
        /// stored values stable.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch,
        Merge,
        Options
    }
}
