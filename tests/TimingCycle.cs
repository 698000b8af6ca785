using System;
using System.Threading;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests
{
    static class TimingCycle
    {
        /// <summary>
        /// Runs the action in a cycle of the timing helper, where a program's own calls run (a window
        /// on its timing thread, a server handling its client messages), and waits for it.
        /// </summary>
        public static void Run(ITimingHelper timing, Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                timing.CallNextCycle(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                Assert.True(done.Wait(10000));
            }
            if (error != null)
                throw error;
        }
    }
}
