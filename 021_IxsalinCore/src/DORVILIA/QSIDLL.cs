/*
 * Exposes one shared IQSIDLL wrapper through a static property and adds extension methods that
 * group per-handle setter calls into a single subframe or binning call.
 */
namespace Ixsalin.Core.DORVILIA
{
    public static class QSIDLL
    {
        private static QSIDLLWrapper direct = new QSIDLLWrapper();
        public static IQSIDLL Direct
        {
            get
            {
                return direct;
            }
        }
    }

    public static class IQSIDLLExtender
    {
        public static bool Subframe( this IQSIDLL dll,
             uint handle,
             int startX, int startY, int width, int height )
        {
            // Each result is stored first, so all four setters run even after one fails; the
            // method returns true only if every call succeeded.
            bool r1 = dll.SetImageStartX( handle, startX );
            bool r2 = dll.SetImageStartY( handle, startY );
            bool r3 = dll.SetImageNumX( handle, width );
            bool r4 = dll.SetImageNumY( handle, height );
            return r1 && r2 && r3 && r4;
        }
        public static bool Bin( this IQSIDLL dll, uint handle, int binX, int binY )
        {
            bool r1 = dll.SetBinX( handle, binX );
            bool r2 = dll.SetBinY( handle, binY );
            return r1 && r2;
        }
    }
}
