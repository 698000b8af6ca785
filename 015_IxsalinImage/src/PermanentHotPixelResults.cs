/*
 * Carries only an error status, which is set once at construction.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixelResults: IPermanentHotPixelResults
	{
		public PermanentHotPixelResults(PermanentHotPixelResultError error)
		{
			Error = error;
		}

		public PermanentHotPixelResultError Error { get; private set; }
	}
}
