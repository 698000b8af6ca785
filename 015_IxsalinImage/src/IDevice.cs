/*
 * Identifies a device by name and serial and says whether it is present.
 */
using System;

namespace Ixsalin.Image
{
    public interface IDevice
    {
        String Name { get; }
        String Serial { get; }
        bool IsPresent { get; }
    }
}
