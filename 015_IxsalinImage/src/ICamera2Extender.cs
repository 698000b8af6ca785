/*
 * Adds exposure helpers to ICamera2 that work only through its public handlers: starting, stopping
 * and restarting exposures, selecting the full frame, and reporting progress as text or a
 * percentage.
 */
using System;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    public static class ICamera2Extender
    {
        public static void StartExposure(this ICamera2 camera)
        {
            camera.StartStopImage.On.Perform();
        }

        public static void StopExposure(this ICamera2 camera)
        {
            camera.StartStopImage.Off.Perform();
        }

        public static void SetFullFrame(this ICamera2 camera)
        {
            // Uses the origin and the full sensor size, so the subframe covers the whole sensor.
            IExposureParams2Extender.SetSubFrame(camera, 0, 0, camera.NmrPixelsX.Value, camera.NmrPixelsY.Value);
        }

        public static string ExposureTimeRemainingString(this ICamera2 camera)
        {
            if (camera.Status.Value != CameraStatus.TakingImage)
            {
                return string.Empty;
            }
            TimeSpan remaining = camera.ExposureEndTime.Value - DateTime.Now;
            if (remaining < TimeSpan.Zero)
            {
                remaining = TimeSpan.Zero;
            }
            // Negative time is clamped to zero first. For example, 125.4 s remaining gives
            // TotalMinutes 2.09, truncated to 2, and Seconds 5, producing "02:05".
            return string.Format("{0:00}:{1:00}", (int)remaining.TotalMinutes, remaining.Seconds);
        }

        public static double ExposurePercent(this ICamera2 camera)
        {
            switch (camera.Status.Value)
            {
                case CameraStatus.TakingImage:
                    // Elapsed over total, clamped to 0–100. With a 10 s exposure and 4 s elapsed,
                    // the result is 40.
                    return Equation.Bound(100.0 * (DateTime.Now - camera.ExposureStartTime.Value).TotalSeconds / (camera.ExposureEndTime.Value - camera.ExposureStartTime.Value).TotalSeconds, 0, 100);
                case CameraStatus.DownloadingImage:
                    return 100.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Does nothing while the camera is not connected, failed or in standby, or when the
        /// exposure is shorter than 3 s. Otherwise it stops the exposure and then starts it again.
        /// </summary>
        public static void RestartExposure(this ICamera2 camera)
        {
            CameraStatus status = camera.Status.Value;
            if (status == CameraStatus.NotConnected || status == CameraStatus.Failed || status == CameraStatus.Standby)
            {
                return;
            }
            if (camera.ExposureTime.Value.Value < TimeSpan.FromSeconds(3))
            {
                return;
            }
            StopExposure(camera);
            StartExposure(camera);
        }
    }
}
