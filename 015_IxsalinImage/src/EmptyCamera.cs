using System;
using System.Drawing;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class EmptyCamera : CameraBase, IManageableCamera, IAvailableCamera
    {
        #region Construction
        /// <summary>
        /// Timing is null, so nothing here may depend on the base class's timer.
        /// </summary>
        public EmptyCamera()
            : base(null)
        {
            details = new CameraDetails();
        	CoolingControl = EmptyCreator.Create<ICoolingControl>();
        }
        public bool Connect()
        {
            return false;
        }
        public void Disconnect()
        {
        }
        public void Reconnect()
        {
        }
        public void TakeImage(IExposureParams exposureSettings)
        {
        }
        public void CancelImage()
        {
        }
        public void SetAutoSaveRawData(bool value)
        {
        }
        public void SetRawDataDirectory(string directory)
        {
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region IRealCamera members
        public string Name
        {
            get { return EmptyCamName; }
        }

        public string SerialNumber
        {
            get { return EmptyCamSerial; }
        }

        public CameraType Type
        {
            get { return CameraType.None; }
        }
        public int DeviceNumber
        {
            // −1 lies outside the valid range of device indices starting at 0 that Camera passes
            // to the DLL.
            get { return -1; }
        }
        #endregion

        #region ICamera Members
        public ICameraDetails Details
        {
            get { return details; }
        }
        public IExposureParams ExposureParams
        {
            // Callers must check for null before reading exposure settings from this camera.
            get { return null; }
        }
        public ICoolingControl CoolingControl { get; private set; }
        public IGuiderControl GuiderControl
        {
            get { return GuiderControls.Empty; }
        }
        #endregion

        #region Members
        public const string EmptyCamName = "None";
        public const string EmptyCamSerial = "None";
        #endregion

        #region Member data
        CameraDetails details;
        #endregion
    }
}
