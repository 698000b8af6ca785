/*
 * Holds two display settings: whether output is scaled to the display, and the display size. Both
 * are details registered on BaseDetails under their property names, which lets the base class copy
 * them as a set.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageFilterDisplayInfo : BaseDetails, IImageFilterDisplayInfo
    {
        #region Constructors

        /// <summary>
        /// Creates a new ImageFilterDisplayInfo
        /// </summary>
        public ImageFilterDisplayInfo()
        {
            this.UseDisplayInfo = this.AddDetail<bool>(Tools.GetPropertyName(() => this.UseDisplayInfo));
            this.DisplaySize = this.AddDetail<IxsalinSize>(Tools.GetPropertyName(() => this.DisplaySize));
        }

        /// <summary>
        /// Creates a new ImageFilterDisplayInfo
        /// </summary>
        public ImageFilterDisplayInfo(IImageFilterDisplayInfo info)
            : this()
        {
            base.SetFrom(info);
        }

        #endregion

        #region IImageFilterDisplayInfo Members

        public ISetableSmartHandler<bool> UseDisplayInfo { get; private set; }

        public ISetableSmartHandler<IxsalinSize> DisplaySize { get; private set; }
        #endregion
    }
}
