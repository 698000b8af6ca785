using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace Ixsalin.Tests.Core
{
    static class Poll
    {
        /// <summary>Waits, checking every 10 ms, until the condition holds; fails after 5 s.</summary>
        public static void Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                Thread.Sleep(10);
            }
        }
    }
}
