using System;
using System.Runtime.InteropServices;

namespace ArtemisDLL.NET
{
    /// <summary>
    /// Called by the SDK with each frame in fast mode.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ArtemisSetFastCallback(IntPtr handle, int x, int y, int w, int h, int binx, int biny, IntPtr imageBuffer);
}
