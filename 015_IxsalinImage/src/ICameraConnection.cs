/*
 * Identifies a camera connection by name and serial and reports whether it has shut down.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Camera connection 
    /// </summary>
    public interface ICameraConnection
    {
        String Name { get; }
        String Serial { get; }
        ISmartHandler<bool> HasShutdown { get; }
    }
}
