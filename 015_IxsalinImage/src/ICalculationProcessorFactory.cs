namespace Ixsalin.Image
{
    /// <summary>
    /// Creates calculation processors.
    /// </summary>
    public interface ICalculationProcessorFactory
    {
        ICalculationProcessor Create();
    }
}
