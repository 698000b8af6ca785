/*
 * Flattens a properties object into one line of labelled, comma-separated values: protocol, pixel
 * counts and sizes, CCD and camera flags, then description and manufacturer.
 */
using System.Text;
using ArtemisDLL.NET;

namespace ASCOM.Ixsalin
{
    public static class ArtemisPropertyStringHelper
    {
        public static string Create(ArtemisPropertiesWrapper properties)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Protocol {0}, nPixelsX {1}, nPixelsY {2}, ", properties.Protocol, properties.NPixelsX, properties.NPixelsY);
            builder.AppendFormat("PixelMicronsX {0}, PixelMicronsY {1}, ", properties.PixelMicronsX, properties.PixelMicronsY);
            builder.AppendFormat("ccdFlags {0}, ", properties.CCDFlags);
            builder.AppendFormat("cameraFlags {0}, ", properties.Cameraflags);
            // The final pair is written without a separator, so the text ends with no trailing
            // comma.
            builder.AppendFormat("Description {0}, Manufacturer {1}", properties.Description, properties.Manufacturer);
            return builder.ToString();
        }
    }
}
