/*
 * Shared base for cameras. It holds smart handlers for connection, status and colour mode, plus
 * the ImageGenerated event, and derives connection state from status so subclasses only call
 * SetStatus. FireImageGenerated times delivery to listeners under a performance section.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraBase : BaseTimeListener
    {
        #region Construction
        protected CameraBase(ITimingHelper timing)
            : base(timing)
        {
            isConnected = new SmartHandler<bool>(false);
            status = new SmartHandler<CameraStatus>(CameraStatus.NotConnected);
            colourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
            imageGenerated = new SmartFunction<IRawImage>();
        }
        #endregion

        #region Members

        #region ICamera Members
        public void SetColourMode(CameraColourMode mode)
        {
            colourMode.Value = mode;
        }
        #endregion

        #region Members
        /// <summary>
        /// IsConnected is true for every status except NotConnected, so it can never disagree with
        /// Status.
        /// </summary>
        protected void SetStatus(CameraStatus status)
        {
            isConnected.Value = (status != CameraStatus.NotConnected);
            this.status.Value = status;
        }
        /// <summary>
        /// Listeners run inside the timed action, so their handling time counts toward the
        /// CameraFireImageGenerated section.
        /// </summary>
        protected void FireImageGenerated(IRawImage image)
        {
            Performance.App.TimeAction(
                    IxsalinImagePerformanceSections.CameraFireImageGenerated, 
                    () => imageGenerated.FireUpdated(image));
        }
        #endregion
        #endregion

        #region ICamera Members
        public ISmartHandler<CameraColourMode> ColourMode
        {
            get { return colourMode; }
        }
        public ISmartHandler<bool> IsConnected
        {
            get { return isConnected; }
        }
        public ISmartHandler<CameraStatus> Status
        {
            get { return status; }
        }
        public ISmartFunction<IRawImage> ImageGenerated
        {
            get { return imageGenerated; }
        }
        #endregion

        #region Member data
        SmartHandler<bool> isConnected;
        SmartHandler<CameraStatus> status;
        SmartHandler<CameraColourMode> colourMode;
        SmartFunction<IRawImage> imageGenerated;
        #endregion
    }
}
