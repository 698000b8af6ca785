using System;
using System.Collections.Generic;
using ArtemisDLL.NET;

namespace Ixsalin.Efw.Driver
{
internal interface IFilterWheelLink
{
    bool Open { get; set; }
    void Close();
    bool GetStatus(out short filterCount, out short filterPosition, out bool stopped);
    bool SendGotoCommand(byte position);
}

/// <summary>
/// The wheel of one type and serial number, reached through the camera library's external filter wheel calls.
/// </summary>
internal abstract class FilterWheelLinkEfw : IFilterWheelLink
{
    IntPtr handle = IntPtr.Zero;
    readonly ArtemisExternalFilterWheelType type;
    readonly string serialNumber;

    protected FilterWheelLinkEfw(ArtemisExternalFilterWheelType type, string serialNumber)
    {
        this.type = type;
        this.serialNumber = serialNumber;
    }

    static Core.IArtemisDLL Dll { get { return Core.ArtemisDLL.Direct; } }

    /// <summary>Serial numbers of the wheels of a type; the wheel whose serial is keep stays connected, its handle in kept.</summary>
    protected static List<string> Find(ArtemisExternalFilterWheelType type, string keep, out IntPtr kept)
    {
        List<string> serials = new List<string>();
        kept = IntPtr.Zero;
        for (int i = 0; Dll.EFWIsPresent(i); i++)
        {
            IntPtr wheelHandle = Dll.EFWConnect(i);
            if (wheelHandle == IntPtr.Zero) continue;
            ArtemisExternalFilterWheelType wheelType;
            string serial;
            if (Dll.EFWGetDetails(wheelHandle, out wheelType, out serial) && wheelType == type)
            {
                serials.Add(serial);
                if (serial == keep)
                {
                    kept = wheelHandle;
                    return serials;
                }
            }
            Dll.EFWDisconnect(wheelHandle);
        }
        return serials;
    }

    public bool Open
    {
        get { return handle != IntPtr.Zero; }
        set
        {
            if (!value) Close();
            else if (!Open) Find(type, serialNumber, out handle);
        }
    }

    public void Close()
    {
        if (handle != IntPtr.Zero) Dll.EFWDisconnect(handle);
        handle = IntPtr.Zero;
    }

    public bool GetStatus(out short filterCount, out short filterPosition, out bool stopped)
    {
        int position;
        bool moving;
        bool ok = Dll.EFWGetPosition(handle, out position, out moving);
        filterCount = (short)Dll.EFWNmrPosition(handle);
        filterPosition = (short)position;
        stopped = !moving;
        return ok && filterCount > 0;
    }

    public bool SendGotoCommand(byte position)
    {
        return Dll.EFWSetPosition(handle, position);
    }
}

internal class FilterWheelLinkEFW1 : FilterWheelLinkEfw
{
    public FilterWheelLinkEFW1(string serialNumber) : base(ArtemisExternalFilterWheelType.EFW1, serialNumber) { }

    public static List<string> SerialNumbers { get { return Find(ArtemisExternalFilterWheelType.EFW1, null, out IntPtr kept); } }
}

internal class FilterWheelLinkEFW2 : FilterWheelLinkEfw
{
    public FilterWheelLinkEFW2(string serialNumber) : base(ArtemisExternalFilterWheelType.EFW2, serialNumber) { }

    public static List<string> SerialNumbers { get { return Find(ArtemisExternalFilterWheelType.EFW2, null, out IntPtr kept); } }
}
}
