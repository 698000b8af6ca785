using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IControlableCameraExtender
	{
		public static void TakeImage(this IControlableCamera camera,
			TimeSpan exposureTime, int binning)
		{
			camera.TakeImage(new ExposureParams(exposureTime, binning));
		}
	}
}
