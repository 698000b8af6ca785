/*
 * Shared IOverlappedExposureControl for cameras without the feature. Both capability flags are
 * AlwaysFalse, and MS and Lines are SmartRangeInt.Empty. Mode (starting at None) and Gap are plain
 * handlers that nothing in this class reads or sends to hardware.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class OverlappedExposureControlEmpty : IOverlappedExposureControl
    {
        private static IOverlappedExposureControl app = new OverlappedExposureControlEmpty();
        public static IOverlappedExposureControl App
        {
            get { return app; }
        }

        /// <summary>
        /// Each instance, the App one included, has its own Mode and Gap handlers; Gap is created
        /// without an initial value.
        /// </summary>
        public OverlappedExposureControlEmpty()
        {
            this.Mode = new SmartHandler<OverlappedExposureMode>(OverlappedExposureMode.None);
            this.Gap = new SmartHandler<double>();
        }

        public ISmartHandler<bool> HasOverlappedExposure
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<bool> HasShortMode
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<OverlappedExposureMode> Mode
        {
            get;
            private set;
        }

        public ISmartRangeInt MS
        {
            get { return SmartRangeInt.Empty; }
        }

        public ISmartRangeInt Lines
        {
            get { return SmartRangeInt.Empty; }
        }

        public ISmartHandler<double> Gap
        {
            get;
            private set;
        }

    }
}
