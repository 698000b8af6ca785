/*
 * Gives the time elapsed since a timed handler's last change, measured against local clock time.
 */
using System;

namespace Ixsalin.Core
{
    public static class ITimedSmartHandlerExtender
    {
        public static TimeSpan TimeSinceChange<T>(this ITimedSmartHandler<T> handler)
        {
            return DateTime.Now - handler.ChangeTime.Value;
        }
    }
}
