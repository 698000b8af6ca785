/*
 * Builds a timer manager by returning a new IxsalinTimerWPF that runs at the given interval.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    public class IxsalinTimerFactory
    {
        public static IIxsalinTimerManager Create(TimeSpan interval)
        {
            return new IxsalinTimerWPF(interval);
        }
    }
}
