using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Processing the SDK applies to an image after it is downloaded.
    /// </summary>
    [Flags]
    public enum ArtemisProcessing
    {
        None = 0,
        ARTEMIS_PROCESSING_INTERPOLATION = 1,
    }
}
