/*
 * Represents one external filter wheel reached through a native DLL handle. SetHandle loads the
 * serial number, type and position count, and builds the filter list. A repeating timer (interval
 * 100) polls the position and the moving or idle state into smart handlers. Writing Target sends a
 * move command. Connecting and disconnecting go through DeviceConnection callbacks, and shutdown
 * releases the handle and resets everything to the empty state.
 */
namespace Ixsalin.Image
{
  using System;

  using Ixsalin.Core;
  using ArtemisDLL.NET;

  /// <summary>
  /// Implentation to hold information about a filterwheel.
  /// </summary>
  public class ExternalFilterWheel : BaseTimeListener, IFilterWheel
  {
    private IArtemisDLL dll;

    private IntPtr handle;
    private DeviceConnection deviceConnection;
    private SmartHandler<String> serialNumber;
    private SmartHandler<FilterWheelType> type;
    private SmartHandler<Int32> nmrPosition;
    private SmartHandler<Int32> position;
    private ThreadSafeSmartHandler<Int32> target;
    private SmartHandler<FilterWheelState> state;

    private Filters filters;

    /// <summary>
    /// With a zero handle the wheel starts empty and idle, and CycleTimer does nothing until a real
    /// handle is set.
    /// </summary>
    public ExternalFilterWheel(ITimingHelper timing, IArtemisDLL dll)
      : this(timing, dll, IntPtr.Zero, false)
    { }
    public ExternalFilterWheel(ITimingHelper timing, IArtemisDLL dll, IntPtr handle, Boolean connectNow)
      : base(timing)
    {
      this.dll = dll;
      this.deviceConnection = new DeviceConnection(this.OnConnect, this.OnDisconnect);
      this.serialNumber = new SmartHandler<string>(String.Empty);
      this.type = new SmartHandler<FilterWheelType>(FilterWheelType.None);

      this.nmrPosition = new SmartHandler<int>(0);
      this.position = new SmartHandler<int>(0);
      // Target starts at -1, which marks that no move has been requested. It is the only handler
      // here that is thread-safe and tied to the timing helper.
      this.target = new ThreadSafeSmartHandler<int>(timing, -1);
      this.state = new SmartHandler<FilterWheelState>(FilterWheelState.Idle);

      this.filters = new Filters();

      this.SetHandle(handle, connectNow);

      // Each value written to Target goes straight to the DLL as a move request. The request uses
      // whatever handle is current at that moment.
      this.AddListen(this.target, () =>
        {
          dll.EFWSetPosition(this.handle, this.target.Value);
        });
      this.AddRepeat(CycleTimer, "ExternalFilterWheel-Cycle", 100);
    }

    /// <summary>
    /// Shutdown does nothing without a handle. Otherwise it disconnects in the DLL and then clears
    /// the handle through SetHandle, which resets all displayed values.
    /// </summary>
    protected override void DoShutdown()
    {
      if (handle == IntPtr.Zero)
      {
        return;
      }

      this.dll.EFWDisconnect(this.handle);
      this.SetHandle(IntPtr.Zero, true);
      this.deviceConnection.ConnectToggle.DoOff();
    }

    /// <summary>
    /// Connecting only takes effect when a handle exists. The Initialising state lasts until the
    /// next poll overwrites it with Moving or Idle.
    /// </summary>
    private void OnConnect()
    {
      if (this.handle != IntPtr.Zero)
      {
        this.deviceConnection.SetConnected();
        this.state.Value = FilterWheelState.Initialising;
      }
    }
    /// <summary>
    /// The filter list is saved on disconnect, so edits made while connected persist.
    /// </summary>
    private void OnDisconnect()
    {
      this.deviceConnection.SetDisconnected();
      filters.SaveFilters();
    }

    /// <summary>
    /// A zero handle resets all values and turns the connection off. For a real handle, serial and
    /// type are only updated if EFWGetDetails succeeds. A type other than EFW1 or EFW2 leaves the
    /// previous type in place.
    /// </summary>
    private void SetHandle(IntPtr handle, Boolean connectNow)
    {
      this.handle = handle;
      if (handle == IntPtr.Zero)
      {
        this.serialNumber.Value = string.Empty;
        this.type.Value = FilterWheelType.None;
        this.nmrPosition.Value = 0;
        this.position.Value = 0;
        this.state.Value = FilterWheelState.Idle;
        this.deviceConnection.ConnectToggle.DoOff();
        return;
      }

      String serial;
      ArtemisExternalFilterWheelType type;
      if (this.dll.EFWGetDetails(handle, out type, out serial))
      {
        this.serialNumber.Value = serial;
        switch (type)
        {
          case ArtemisExternalFilterWheelType.EFW1:
            this.type.Value = FilterWheelType.EFW1;
            break;
          case ArtemisExternalFilterWheelType.EFW2:
            this.type.Value = FilterWheelType.EFW2;
            break;
        }
      }

      this.nmrPosition.Value = this.dll.EFWNmrPosition(handle);

      // Here type is the local DLL enum read just above, not the type field. The filter list is
      // rebuilt for this wheel's name, serial and position count.
      this.filters = new Filters(DeviceManagerFilterWheel.GetFilterWheelName(type), this.serialNumber.Value, this.nmrPosition.Value);

      if (connectNow)
      {
        this.deviceConnection.ConnectToggle.DoOn();
      }

      // The first poll runs at once instead of waiting for the timer.
      this.CycleTimer();
    }

    /// <summary>
    /// Position and state are read only when the wheel reports a non-zero position count. The count
    /// is refreshed after that read, so a wheel whose count changes from 0 is first polled on the
    /// following cycle.
    /// </summary>
    private void CycleTimer()
    {
      if (this.handle == IntPtr.Zero)
      {
        return;
      }
      int outPosition;
      bool outState;
      // Is position and state correct?
      if (this.nmrPosition.Value != 0 && this.dll.EFWGetPosition(this.handle, out outPosition, out outState))
      {
        this.position.Value = outPosition;
        // The DLL's boolean maps true to Moving and false to Idle.
        this.state.Value = outState ? FilterWheelState.Moving : FilterWheelState.Idle;
      }

      nmrPosition.Value = this.dll.EFWNmrPosition(this.handle);
    }

    public IntPtr Handle { get { return this.handle; } }

    public override string ToString()
    {
      return String.Format("{0} {1}", type.Value, serialNumber.Value);
    }

    #region Interface

    public IDeviceConnection Connection
    {
      get { return this.deviceConnection; }
    }
    public ISmartHandler<String> SerialNumber
    {
      get { return this.serialNumber; }
    }
    public ISmartHandler<FilterWheelType> Type
    {
      get { return this.type; }
    }
    public ISmartHandler<Int32> NmrPosition
    {
      get { return this.nmrPosition; }
    }
    public ISmartHandler<Int32> Position
    {
      get { return this.position; }
    }
    public ISetableSmartHandler<Int32> Target
    {
      get { return this.target; }
    }
    public ISmartHandler<FilterWheelState> State
    {
      get { return this.state; }
    }
    public IFilters Filters
    {
      get { return this.filters; }
    }

    /// <summary>
    /// Acceleration, acceleration count and speed cannot be adjusted on this wheel type, so each
    /// returns an empty range.
    /// </summary>
    public ISmartRangeUInt Acceleration
    {
      get { return SmartRangeUInt.Empty; }
    }
    public ISmartRangeInt AccelerationCount
    {
      get { return SmartRangeInt.Empty; }
    }
    public ISmartRangeUInt Speed
    {
      get { return SmartRangeUInt.Empty; }
    }
    #endregion
  }
}
