namespace Ixsalin.Image
{
    using System;
    using System.Runtime.ExceptionServices;
    using Ixsalin.Core;

    /// <summary>
    /// Performs a batch of calculations in parallel on the thread pool and waits until all are done.
    /// A single calculation is performed on the calling thread.
    /// </summary>
    public class CalculationProcessorThreaded : ICalculationProcessor
    {
        private static readonly ICalculationProcessor standard = new CalculationProcessorThreaded();

        /// <summary>
        /// Gets the shared processor. It keeps no state between calls, so it can be used from several threads at once.
        /// </summary>
        public static ICalculationProcessor Standard
        {
            get { return standard; }
        }

        public void Process(IArray<ICalculation> calculations)
        {
            if (calculations == null)
            {
                return;
            }

            int count = calculations.Count;
            if (count == 0)
            {
                return;
            }

            if (count == 1)
            {
                calculations[0].Calculate();
                return;
            }

            var pool = new ThreadPoolHelper();
            for (int i = 0; i < count; i++)
            {
                pool.AddCalculation(calculations[i]);
            }

            try
            {
                pool.Run();
            }
            catch (AggregateException e)
            {
                // Report the first failure as it is, as a calculation run on this thread would have.
                ExceptionDispatchInfo.Capture(e.Flatten().InnerException).Throw();
            }
        }
    }
}
