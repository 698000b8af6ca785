/*
 * Image-related OS helper shared through the static App instance. Each CreateBitmapEditor call
 * returns a new IxsalinBitmapStandard.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
 
    public class OSHelperImageStandard : IOSHelperImage
    {
        #region Singleton
        private static IOSHelperImage app = new OSHelperImageStandard();
        public static IOSHelperImage App
        {
            get { return app; }
        }
        #endregion

        public IIxsalinBitmapEditor CreateBitmapEditor(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
        {

            return new IxsalinBitmapStandard();
        }
    }
}
