/*
 * Keeps one camera's sensor description in nine private fields that the ICameraDetails properties
 * read and write directly. The constructor runs Reset, so a new object starts with zero numbers
 * and empty strings. SetFrom copies from another ICameraDetails, and Set loads from an
 * App.Imaging.CameraInfo record. Both overwrite every field, so no value survives from an earlier
 * call, and either may be called again at any time.
 */
using System;

namespace Ixsalin.Core
{
    public class CameraDetails : ICameraDetails
    {
        private Int32 protocol;
        private Int32 nPixelsX;
        private Int32 nPixelsY;
        private Double pixelMicronsX;
        private Double pixelMicronsY;
        /// <summary>
        /// Both flag words are stored as plain integers; this class never tests or masks their
        /// bits.
        /// </summary>
        private Int32 ccdFlags;
        private Int32 cameraflags;
        private String description;
        private String manufacturer;

        public CameraDetails()
        {
            this.Reset();
        }

        /// <summary>
        /// Returns every field to its starting value. Strings become String.Empty rather than null,
        /// so Description and Manufacturer read as non-null until a setter, SetFrom or Set assigns
        /// null.
        /// </summary>
        public void Reset()
        {
            this.protocol = 0;
            this.nPixelsX = 0;
            this.nPixelsY = 0;
            this.pixelMicronsX = 0;
            this.pixelMicronsY = 0;
            this.ccdFlags = 0;
            this.cameraflags = 0;
            this.description = String.Empty;
            this.manufacturer = String.Empty;
        }

        /// <summary>
        /// Copies all nine values through the other object's properties. A null argument throws
        /// NullReferenceException on the first read, before any field has changed.
        /// </summary>
        public void SetFrom(ICameraDetails details)
        {
            this.protocol = details.Protocol;
            this.nPixelsX = details.NmrPixelsX;
            this.nPixelsY = details.NmrPixelsY;
            this.pixelMicronsX = details.PixelMicronsX;
            this.pixelMicronsY = details.PixelMicronsY;
            this.ccdFlags = details.CCDFlags;
            this.cameraflags = details.Cameraflags;
            this.description = details.Description;
            this.manufacturer = details.Manufacturer;
        }

        /// <summary>
        /// Reads each member of the record once and stores it in the field on the left, overwriting
        /// all nine fields. A null record throws NullReferenceException before any field has
        /// changed.
        /// </summary>
        public void Set(App.Imaging.CameraInfo properties)
        {
            protocol = properties.Id;
            nPixelsX = properties.Width;
            nPixelsY = properties.Height;
            pixelMicronsX = properties.PixelSize;
            pixelMicronsY = properties.Gain;
            ccdFlags = properties.Offset;
            cameraflags = properties.Flags;
            description = properties.Model;
            manufacturer = properties.Serial;
        }

        #region ICameraDetails Members

        /// <summary>
        /// These properties pass values through unchanged with no range checks, so zero or negative
        /// pixel counts and sizes are stored exactly as given.
        /// </summary>
        public int Protocol
        {
            get
            {
                return this.protocol;
            }
            set
            {
                this.protocol = value;
            }
        }

        public int NmrPixelsX
        {
            get
            {
                return this.nPixelsX;
            }
            set
            {
                this.nPixelsX = value;
            }
        }

        public int NmrPixelsY
        {
            get
            {
                return this.nPixelsY;
            }
            set
            {
                this.nPixelsY = value;
            }
        }

        public double PixelMicronsX
        {
            get
            {
                return this.pixelMicronsX;
            }
            set
            {
                this.pixelMicronsX = value;
            }
        }

        public double PixelMicronsY
        {
            get
            {
                return this.pixelMicronsY;
            }
            set
            {
                this.pixelMicronsY = value;
            }
        }

        public int CCDFlags
        {
            get
            {
                return this.ccdFlags;
            }
            set
            {
                this.ccdFlags = value;
            }
        }

        public int Cameraflags
        {
            get
            {
                return this.cameraflags;
            }
            set
            {
                this.cameraflags = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return this.manufacturer;
            }
            set
            {
                this.manufacturer = value;
            }
        }

        #endregion
    }
}
