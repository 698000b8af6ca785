/*
 * View model base that stores the app it is given and exposes that app's version description.
 */
namespace Ixsalin.Core.VM
{
    public class StandardAppVM : VMBaseCore
    {
        private IStandardApp app;
        /// <summary>
        /// Create a new instance.
        /// </summary>
        protected StandardAppVM( ITimingHelper timing, IStandardApp app )
            : base( timing )
        {
            this.app = app;
        }
        public string AppVersionDescription
        {
            get
            {
                // Fetched from the app on every read rather than cached.
                return app.GetAppVersionDescription();
            }
        }
    }
}
