/*
 * Holds one camera's identity and settings, with ordering and equality based only on its USB
 * serial. Assigning CameraHandle replaces the placeholder options object with one bound to that
 * handle. Changes to CorrectColumns are passed to the library through whatever handle is current
 * at the time.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace ASCOM.Ixsalin
{
    using ArtemisDLL = global::Ixsalin.Core.ArtemisDLL;

    internal class ArtCamera : IComparable<ArtCamera>, IEquatable<ArtCamera>
    {
        string usbSerial;
        bool correctColumns;
        IntPtr cameraHandle;
        ICameraSpecificOptions cameraSpecificOptions;

        public ArtCamera()
        {
            // Until CameraHandle is assigned, options come from an empty implementation rather
            // than null.
            cameraSpecificOptions = new CameraSpecificOptionsEmpty();
        }

        internal string UsbSerial { get { return usbSerial; } set { usbSerial = value; } }
        internal string Name { get; set; }
        internal bool HighSpeed { get; set; }
        internal int Id { get; set; }
        internal bool HighPriority { get; set; }
        internal bool IsColour { get; set; }
        internal int BayerOffsetX { get; set; }
        internal int BayerOffsetY { get; set; }
        internal bool CanCorrectColumns { get; set; }
        internal bool CorrectColumns { get { return correctColumns; } set { SetCorrectColumns(value); } }

        private void SetCorrectColumns(bool value)
        {
            // Unchanged values return early, so setting true twice reaches the library only once.
            if (correctColumns == value)
                return;
            correctColumns = value;
            ArtemisDLLWrapper.SetColumnRepairFixColumns(CameraHandle, correctColumns);
        }

        internal IntPtr CameraHandle
        {
            get
            {
                return cameraHandle;
            }
            set
            {
                cameraHandle = value;
                // Each handle assignment builds a fresh options object and discards the previous
                // one.
                cameraSpecificOptions = new CameraSpecificOptions(value, ArtemisDLL.Direct);
            }
        }

        public ICameraSpecificOptions CameraSpecificOptions { get { return cameraSpecificOptions; } }


        #region IComparable<ArtCamera> Members

        public int CompareTo(ArtCamera other)
        {
            if (other == null) throw new ArgumentNullException("other");
            // Ordering is a culture-sensitive string comparison of serials, so usbSerial must
            // already be set.
            return usbSerial.CompareTo(other.UsbSerial);
        }

        #endregion


        #region IEquatable<ArtCamera> Members

        public bool Equals(ArtCamera other)
        {
            if (other == null) throw new ArgumentNullException("other");
            // A null argument throws instead of returning false.
            return usbSerial == other.UsbSerial;
        }

        #endregion
    }
}
