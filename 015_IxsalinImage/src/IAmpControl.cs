using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents an amp control.
    /// </summary>
    public interface IAmpControl
    {
        /// <summary>
        /// Turns Amp Control ON / OFF.
        /// </summary>
        ISmartToggle OnOffAmp { get; }

    }
}
