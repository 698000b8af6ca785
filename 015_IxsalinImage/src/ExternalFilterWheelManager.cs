/*
 * Keeps the list of external filter wheels in step with the hardware. A repeating timer asks the
 * DLL for the device count and re-enumerates only when that number changes. The enumeration
 * connects to each present wheel by index, removes entries whose handle no longer appears, and
 * adds unconnected wrappers for handles it has not seen yet.
 */
namespace Ixsalin.Image
{
  using System;
  using System.Linq;

  using Ixsalin.Core;

  public class ExternalFilterWheelManager : ArrayBase<IFilterWheel, ExternalFilterWheel>, IExternalFilterWheelManager
  {
    private IArtemisDLL artemisDLL;
    private int artemisDeviceCount;

    public ExternalFilterWheelManager(ITimingHelper timing, IArtemisDLL artemisDLL)
      : base(timing)
    {
      this.artemisDLL = artemisDLL;

      // A start value of -1 makes the first tick refresh for any non-negative device count.
      this.artemisDeviceCount = -1;
      this.AddRepeat(CycleTimer, "ExternalFilterWheels-Cycle");
    }

    private void CycleTimer()
    {
      var count = artemisDLL.RefreshDevicesCount();
      if (this.artemisDeviceCount != count)
      {
        this.artemisDeviceCount = count;
        this.RefreshList();
      }
    }

    private void RefreshList()
    {
      // Get handles that might be 'new'...
      SimpleArray<IntPtr> handles = new SimpleArray<IntPtr>();
      var end = false;
      // Starting at -1 and incrementing first probes ids 0, 1, 2 and so on until EFWIsPresent
      // returns false. A failed connect skips that id but does not stop the scan.
      var id = -1;
      while (!end)
      {
        id++;
        if (this.artemisDLL.EFWIsPresent(id) == false)
        {
          // No more filter wheels so break out.
          end = true;
          break;
        }
        // Try and connect.
        var handle = artemisDLL.EFWConnect(id);
        if (handle != IntPtr.Zero)
        {
          handles.Add(handle);
        }
      }

      // Remove any missing ones...
      for (var i = this.Count - 1; i >= 0; --i)
      {
        var efw = this.SimpleArray[i];
        // When no handle matches, FirstOrDefault returns IntPtr.Zero, which is what marks a wheel
        // as gone.
        if (handles.FirstOrDefault((h) => h == efw.Handle) == IntPtr.Zero)
        {
          efw.Shutdown();
          this.RemoveAt(i, true);
        }
      }

      // Add new ones...
      foreach (var handle in handles)
      {
        if (this.SimpleArray.FirstOrDefault((t) => t.Handle == handle) == null)
        {
          // New wheels are created with connectNow false. Connecting is left to the caller.
          this.Add(new ExternalFilterWheel(this.Timing, this.artemisDLL, handle, false));
        }
      }

      this.FireUpdated();
    }
  }
}
