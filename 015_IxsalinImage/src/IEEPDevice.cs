/*
 * Reads and writes EEPROM bytes at an address, returning an ArtemisError, with
 * CanInteractWithEEPROM saying whether this is possible.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IEEPDevice
    {
        ISmartHandler<bool> CanInteractWithEEPROM { get; }

        ArtemisError WriteToEEPROM(int address, IArray<byte> data);

        ArtemisError ReadFromEEPROM(int address, int length, out IArray<byte> data);
    }  
}
