using System;

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        /// <summary>
        /// This function called regularly with an interval amount of time that passed since the last call.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
