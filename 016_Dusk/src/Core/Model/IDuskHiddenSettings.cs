/*
 * Settings for a mock guide camera and its image file.
 */
using Ixsalin.Core;

namespace Dusk.Core.Model
{
    public interface IDuskHiddenSettings
    {
        ISetableSmartHandler<bool> AllowMockGuideCamera { get; }

        ISetableSmartHandler<string> MockGuideCameraImageFile { get; }
    }
}
