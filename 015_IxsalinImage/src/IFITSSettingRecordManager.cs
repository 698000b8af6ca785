/*
 * Holds the FITS setting records as a single read-only array property.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFITSSettingRecordManager
	{
		IArray<IFITSSettingRecord> Records { get; }
	}
}
