using System.Text;
using ArtemisDLL.NET;

namespace ASCOM.Ixsalin
{
    public static class ArtemisPropertyStringHelper
    {
        public static string Create(ArtemisPropertiesWrapper ap)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Protocol {0}, nPixelsX {1}, nPixelsY {2}, ", ap.Protocol, ap.NPixelsX, ap.NPixelsY);
            builder.AppendFormat("PixelMicronsX {0}, PixelMicronsY {1}, ", ap.PixelMicronsX, ap.PixelMicronsY);
            builder.AppendFormat("ccdFlags {0}, ", ap.CCDFlags);
            builder.AppendFormat("cameraFlags {0}, ", ap.Cameraflags);
            builder.AppendFormat("Description {0}, Manufacturer {1}", ap.Description, ap.Manufacturer);
            return builder.ToString();
        }
    }
}
