/*
 * Starts an exposure from a duration and one binning value by wrapping them in ExposureParams.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IControllableCameraExtender
	{
		public static void TakeImage(this IControllableCamera camera,
			TimeSpan exposureTime, int binning)
		{
			camera.TakeImage(new ExposureParams(exposureTime, binning));
		}
	}
}
