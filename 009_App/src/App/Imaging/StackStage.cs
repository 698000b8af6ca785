namespace App.Imaging
{
    // See inherited interface documentation.
    public class StackStage : IImageProcessor
    {
        /// <summary>
        /// Create a <see cref="StackStage"/>.
        /// </summary>
        /// <param name="calculator">The calculator to use.</param>
        /// <param name="scriptLContextProvider">The colour balance to use.</param>
        /// <param name="errorLogger">
        /// The error logger to use; optional - used default if not provided.
        /// </param>
        public StackStage(ILevels calculator, IColourBalance scriptLContextProvider, IResultSink errorLogger = null)
        {
            this.calculator = calculator;
            this.contextProvider = scriptLContextProvider;
            this.errorLogger = errorLogger ?? new WorkerPool();
            this.worker = new AsyncWorker();
        }

        private ILevels calculator;
        private IColourBalance contextProvider;
        private IResultSink errorLogger;
        private AsyncWorker worker;

        public class StackStageInput : IPixelFilter2
        {
            /// <summary>
            /// Creates a <see cref="StackStageInput"/>.
            /// </summary>
            /// <param name="calculationResult">The calculation result.</param>
            public StackStageInput(double[] calculationResult)
            {
                this.calculationResult = calculationResult;
            }

            private double[] calculationResult;
        }
    }
}
