/*
 * Contract exposing a single read-only SettingsEditor for image viewer settings.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public interface IImageViewerSettingsVM
    {
        SettingsEditor Settings { get; }
    }
}
