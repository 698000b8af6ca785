/*
 * Bundles the image source, channel mixer and filter pipeline that a camera passes in, plus an
 * ImageKind mode. The mode starts at the enum's zero value and changes only through the Mode
 * property. The class keeps no logic beyond storing these references.
 */
namespace App.Imaging
{
    using System.Runtime.CompilerServices;

    public class CameraContext : IImageLoader
    {
        private gj simulationData;
        private IChannelMixer settings;
        private IFilterPipeline owner;
        private ImageKind mode;

        public CameraContext(gj simData, IChannelMixer settings, IFilterPipeline owner)
        {
            this.simulationData = simData;
            this.settings = settings;
            this.owner = owner;

            this.mode = default(ImageKind);
        }




        public ImageKind Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }
    }
}
