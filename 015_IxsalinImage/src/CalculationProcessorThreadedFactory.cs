namespace Ixsalin.Image
{
    /// <summary>
    /// Creates <see cref="CalculationProcessorThreaded"/> processors.
    /// </summary>
    public class CalculationProcessorThreadedFactory : ICalculationProcessorFactory
    {
        private static readonly ICalculationProcessorFactory app = new CalculationProcessorThreadedFactory();

        /// <summary>
        /// Gets the factory used by the application.
        /// </summary>
        public static ICalculationProcessorFactory App
        {
            get { return app; }
        }

        public ICalculationProcessor Create()
        {
            return new CalculationProcessorThreaded();
        }
    }
}
