/*
 * Declares the driver's two exception types and the shared wheel state. The worker and the
 * property setters change one FilterWheelState under a lock, take Copy snapshots, and use
 * StateChanged to decide when to raise a change notification.
 */
namespace Ixsalin.Efw.Driver
{
public class NotConnectedException : System.Exception
    {
    public NotConnectedException() { }
    public NotConnectedException(string message) : base(message) { }
    public NotConnectedException(string message, System.Exception inner) : base(message, inner) { }
}

public class InvalidValueException : System.Exception
{
    public InvalidValueException() { }
    public InvalidValueException(string message) : base(message) { }
    public InvalidValueException(string message, System.Exception inner) : base(message, inner) { }
}

internal class FilterWheelState
{
    public enum ControllerStates : byte
    {
        Undefined = 255,
        Stopped = 0,
    }

    public FilterWheelState Copy()
    {
        FilterWheelState copy = new FilterWheelState();
        copy.connected = connected;
        copy.filterPosition = filterPosition;
        copy.filterCount = filterCount;
        copy.filterPositionCommand = filterPositionCommand;
        copy.filterPositionCommandPending = filterPositionCommandPending;
        copy.controllerState = controllerState;
        return copy;
    }

    /// <summary>
    /// A change in connected always counts. Otherwise nothing is reported while this state still
    /// has a goto pending; after that, only a new position or filter count counts. Command fields
    /// and controllerState never trigger a change by themselves.
    /// </summary>
    public bool StateChanged(FilterWheelState other)
    {
        bool result;
        result = (connected != other.connected);
        if (result) return true;
        result = !filterPositionCommandPending;
        if (!result) return false;
        return ((filterPosition != other.filterPosition)
                || (filterCount != other.filterCount));
    }

    public bool connected = false;
    public short filterPosition = 0;
    public short filterCount = 0;
   
    /// <summary>
    /// Target slot queued by the Position setter; the pending flag stays set until the worker has
    /// sent it.
    /// </summary>
    public short filterPositionCommand = 0;
    public bool filterPositionCommandPending = false;

    public ControllerStates controllerState = ControllerStates.Undefined;

    /// <summary>
    /// True only when connected, stopped and with no goto queued.
    /// </summary>
    public bool FilterPositionValid { get { return (connected && (controllerState == ControllerStates.Stopped) && (!filterPositionCommandPending)); } }
}
}
