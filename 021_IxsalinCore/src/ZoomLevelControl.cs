namespace Ixsalin.Core
{
    /// <summary>
    /// Zoom level control.
    /// </summary>
    public class ZoomLevelControl : IZoomLevelControl
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        public ZoomLevelControl()
        {
            Level = new SmartHandler<double>( 1 );
        }
        /// <summary>
        /// The level.
        /// </summary>
        public ISetableSmartHandler<double> Level
        {
            get;
            private set;
        }
    }
}
