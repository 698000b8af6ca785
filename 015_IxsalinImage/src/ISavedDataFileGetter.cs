/*
 * Returns saved file names by integer index, alongside an NmrFile value.
 */
using System;

namespace Ixsalin.Image
{
    public interface ISavedDataFileGetter
    {
        Int32 NmrFile { get; }
        String GetFile(Int32 i);
    }
}
