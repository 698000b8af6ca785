using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Performs a batch of calculations, returning once all of them are done.
    /// </summary>
    public interface ICalculationProcessor
    {
        void Process(IArray<ICalculation> calculations);
    }
}
