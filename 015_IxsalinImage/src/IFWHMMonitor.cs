/*
 * Updatable FWHM tracker. It exposes time and image-count data sets, the current and maximum
 * values, a HasFWHM flag and Reset.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFWHMMonitor : ISimpleUpdatable
	{
		IDataSet TimeSet { get; }
		IDataSet NmrImageSet { get; }
		double MaxFWHM { get; }
		bool HasFWHM { get; }
		double FWHM { get; }
		void Reset();
	}

}
