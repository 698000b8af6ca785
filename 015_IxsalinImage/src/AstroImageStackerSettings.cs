/*
 * Holds the image stacker's options as eleven settable handlers, each created in the constructor
 * through AddDetail from the BaseDetails base and exposed through IAstroImageStackerSettings. Each
 * detail is registered under its own property name, taken from a lambda by Tools.GetPropertyName,
 * so renaming a property also changes the name its detail is registered under. Only the
 * constructor assigns the handlers, and the private setters keep callers from swapping them out
 * afterwards.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// Stacker settings!
    /// </summary>
    public class AstroImageStackerSettings : BaseDetails, IAstroImageStackerSettings
    {
        /// <summary>
        /// The generic argument of each AddDetail call must match the property's value type. For
        /// example, StackLimit is registered as int and FWHMRejectionLevel as double.
        /// </summary>
        public AstroImageStackerSettings()
        {
            UseImageStacker = AddDetail<bool>(Tools.GetPropertyName(() => UseImageStacker));
            InfiniteStacking = AddDetail<bool>(Tools.GetPropertyName(() => InfiniteStacking));
            StackLimit = AddDetail<int>(Tools.GetPropertyName(() => StackLimit));
            AddQToFWHM = AddDetail<bool>(Tools.GetPropertyName(() => AddQToFWHM));
            RejectFWHM = AddDetail<bool>(Tools.GetPropertyName(() => RejectFWHM));
            FWHMRejectionLevel = AddDetail<double>(Tools.GetPropertyName(() => FWHMRejectionLevel));
            AutoResetStack = AddDetail<bool>(Tools.GetPropertyName(() => AutoResetStack));
            UseImageAligner = AddDetail<bool>(Tools.GetPropertyName(() => UseImageAligner));

            // These three properties share their names with their enum types. In the type argument
            // position the name still refers to the enum type.
            DebayerMode = AddDetail<DebayerMode>(Tools.GetPropertyName(() => DebayerMode));
            PixelCombineType = AddDetail<PixelCombineType>(Tools.GetPropertyName(() => PixelCombineType));
            ImageCombineFailType = AddDetail<ImageCombineFailType>(Tools.GetPropertyName(() => ImageCombineFailType));
        }

        #region IAstroImageStackerSettings Members

        public ISetableSmartHandler<bool> UseImageStacker { get; private set; }

        public ISetableSmartHandler<bool> InfiniteStacking { get; private set; }

        public ISetableSmartHandler<int> StackLimit { get; private set; }

        public ISetableSmartHandler<bool> AddQToFWHM { get; private set; }

        public ISetableSmartHandler<bool> RejectFWHM { get; private set; }

        public ISetableSmartHandler<double> FWHMRejectionLevel { get; private set; }

        public ISetableSmartHandler<bool> AutoResetStack { get; private set; }

        public ISetableSmartHandler<bool> UseImageAligner { get; private set; }

        public ISetableSmartHandler<DebayerMode> DebayerMode { get; private set; }

        public ISetableSmartHandler<PixelCombineType> PixelCombineType { get; private set; }

        public ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; private set; }

        #endregion
    }
}
