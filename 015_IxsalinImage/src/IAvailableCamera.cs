/*
 * Describes a camera offered for selection by its serial number, name, camera type and device
 * number.
 */
using System;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface IAvailableCamera
    {
        String SerialNumber { get; }
        String Name { get; }
        CameraType Type { get; }

        int DeviceNumber { get; }
    }
}
