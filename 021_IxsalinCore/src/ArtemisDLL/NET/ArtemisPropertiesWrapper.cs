using Ixsalin.Core;

namespace ArtemisDLL.NET
{
    /// <summary>
    /// The camera's properties as the SDK reports them.
    /// </summary>
    public class ArtemisPropertiesWrapper
    {
        public ArtemisPropertiesWrapper()
        {
            Description = string.Empty;
            Manufacturer = string.Empty;
        }

        public int Protocol { get; set; }
        public int NPixelsX { get; set; }
        public int NPixelsY { get; set; }
        public float PixelMicronsX { get; set; }
        public float PixelMicronsY { get; set; }
        public int CCDFlags { get; set; }
        public int Cameraflags { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }

        public bool HasShutter() { return ArtemisPropertiesHelper.HasShutter(this); }
        public bool HasFilterWheel() { return ArtemisPropertiesHelper.HasFilterWheel(this); }
        public bool HasGuidePort() { return ArtemisPropertiesHelper.HasGuidePort(this); }
        public bool HasPreview() { return ArtemisPropertiesHelper.HasPreview(this); }
        public bool HasExtTrigger() { return ArtemisPropertiesHelper.HasExtTrigger(this); }
    }
}
