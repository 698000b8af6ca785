/*
 * Common base for USB links. Open combines two flags that subclasses set, and the byte and command
 * helpers forward to abstract transport methods, passing the whole buffer length or a zero
 * parameter.
 */
namespace Ixsalin.Efw.Driver
{

internal abstract class UsbLinkBase
{
    protected string serialNumber;

    public UsbLinkBase()
    {
    }

    /// <summary>
    /// Reads true only when attached and not marked broken. Setting true calls TryOpen; setting
    /// false calls Close, which clears both flags.
    /// </summary>
    public bool Open
    {
        get { return (AttachedState && ! AttachedButBroken); }
        set { if (value) TryOpen(); else Close(); }
    }
    
    public virtual void Close()
    {
        AttachedState = false;
        AttachedButBroken = false;
    }

    protected bool AttachedState = false;
    protected bool AttachedButBroken = false;

    protected bool WriteBytes(byte[] buffer)
    {
        return WriteBytes(buffer, buffer.GetLength(0));
    }

    protected bool ReadBytes(ref byte[] buffer)
    {
        return ReadBytes(ref buffer, buffer.GetLength(0));
    }

    protected bool SendCommand(byte commandID)
    {
        return SendCommand(commandID, 0);
    }

    protected abstract bool TryOpen();
    protected abstract bool WriteBytes(byte[] buffer, int byteCount);
    protected abstract bool ReadBytes(ref byte[] buffer, int byteCount);
    protected abstract bool SendCommand(byte commandID, byte parameter);
}

}
