/*
 * Adds to IStandardApp the version handlers, the equipment manager, the settings objects, the
 * image saver, the main and guide histogram controls and the button image manager.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Image.Control;

namespace Dusk.Core.Model
{
    public interface IDuskApp: IStandardApp
    {

        ISmartHandler<int> APIVersion { get; }
        ISmartHandler<int> DLLVersion { get; }
        ISmartHandler<string> DuskVersion { get; }

        IEquipmentManager EquipmentManager { get; }

        IAdvancedSettings AdvancedSettings { get; }

        /// <summary>
        /// Separate axis settings for the main and the guide histogram.
        /// </summary>
        IHistogramSettings HistSettings { get; }
        IHistogramSettings GuideHistSettings { get; }

        IDuskHiddenSettings HiddenSettings { get; }

        IImageSaver ImageSaver { get; }

        Ixsalin.Image.Control.IImageHistogramViewerControl ImageHistogramControl { get; }
        Ixsalin.Image.Control.IImageHistogramViewerControl GuideImageHistogramControl { get; }

        IButtonImageManager ButtonImageManager { get; }
    }
}
