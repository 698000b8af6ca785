/*
 * Holds a camera's fixed description: protocol, sensor size in pixels, pixel size in microns, two
 * flag words, a description and a manufacturer. It can be reset to zeros and empty strings, copied
 * from another ICameraDetails, or filled from an ArtemisPropertiesWrapper. Each field can also be
 * set on its own through its property.
 */
using System;
using System.Reflection;

using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class CameraDetails : ICameraDetails
    {
        private int protocol;                               
	    private int nPixelsX;
	    private int nPixelsY;
	    private double pixelMicronsX;
	    private double pixelMicronsY;
	    private int ccdFlags;
	    private int cameraflags;
	    private string description;
	    private string manufacturer;

        /// <summary>
        /// Starts reset, so the strings are empty rather than null.
        /// </summary>
        public CameraDetails()
        {
            Reset();
        }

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

        public void SetFrom(ICameraDetails details)
        {
            // Copies field by field. A null details throws NullReferenceException before any field
            // changes.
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
        /// The two sources name the pixel counts differently: the wrapper's NPixelsX and NPixelsY
        /// fill NmrPixelsX and NmrPixelsY.
        /// </summary>
        public void Set(ArtemisPropertiesWrapper properties)
        {
            this.protocol = properties.Protocol;
            this.nPixelsX = properties.NPixelsX;
            this.nPixelsY = properties.NPixelsY;
            this.pixelMicronsX = properties.PixelMicronsX;
            this.pixelMicronsY = properties.PixelMicronsY;
            this.ccdFlags = properties.CCDFlags;
            this.cameraflags = properties.Cameraflags;
            this.description = properties.Description;
            this.manufacturer = properties.Manufacturer;
        }
        
        public int Protocol { get { return protocol; } set { protocol = value; } }
        /// <summary>
        /// Sensor width and height in pixels, backed by nPixelsX and nPixelsY.
        /// </summary>
        public int NmrPixelsX { get { return nPixelsX; } set { nPixelsX = value; } }
        public int NmrPixelsY { get { return nPixelsY; } set { nPixelsY = value; } }
        /// <summary>
        /// Pixel pitch in microns along each axis.
        /// </summary>
        public double PixelMicronsX { get { return pixelMicronsX; } set { pixelMicronsX = value; } }
        public double PixelMicronsY { get { return pixelMicronsY; } set { pixelMicronsY = value; } }
        /// <summary>
        /// CCD flags and camera flags are kept as raw integers; no bits are interpreted here.
        /// </summary>
        public int CCDFlags { get { return ccdFlags; } set { ccdFlags = value; } }
        public int Cameraflags { get { return cameraflags; } set { cameraflags = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string Manufacturer { get { return manufacturer; } set { manufacturer = value; } }
    }
}
