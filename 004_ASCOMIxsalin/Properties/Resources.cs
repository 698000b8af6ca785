using System.Drawing;

namespace ASCOM.Ixsalin.Properties
{
    internal static class Resources
    {
        /// <summary>The ASCOM logo shown in the setup dialog.</summary>
        internal static Bitmap ASCOM
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ASCOM.Ixsalin.Properties.ASCOM.png")); }
        }
    }
}
