using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The supply voltage a camera reports, read once a second while updates are allowed.
    /// </summary>
    public class VoltageMonitor : BaseTimeListener, IVoltageMonitor
    {
        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasVoltageMonitor;
        private SmartHandler<double> voltage;

        public VoltageMonitor(ITimingHelper timing, IArtemisDLL dll)
            : base(timing)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            this.hasVoltageMonitor = new SmartHandler<bool>(false);
            this.voltage = new SmartHandler<double>(0.0);
            this.AllowUpdates = new SmartHandler<bool>(true);
            AddRepeat(Cycle, "VoltageMonitor-Cycle", 1000);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            this.hasVoltageMonitor.Value = handle != IntPtr.Zero && this.dll.HasVoltageMonitor(handle);
        }

        private void Cycle()
        {
            if (!this.hasVoltageMonitor.Value || !this.AllowUpdates.Value)
            {
                return;
            }
            float value;
            if (this.dll.GetVoltage(this.handle, out value))
            {
                this.voltage.Value = value;
            }
        }

        public ISmartHandler<bool> HasVoltageMonitor { get { return hasVoltageMonitor; } }

        public ISmartHandler<double> Voltage { get { return voltage; } }

        public ISetableSmartHandler<bool> AllowUpdates { get; private set; }
    }

    public class VoltageMonitorEmpty : IVoltageMonitor
    {
        private static IVoltageMonitor empty = new VoltageMonitorEmpty();
        public static IVoltageMonitor Empty { get { return empty; } }

        public VoltageMonitorEmpty()
        {
            AllowUpdates = new SmartHandler<bool>(false);
        }

        public ISmartHandler<bool> HasVoltageMonitor { get { return SmartHandler.AlwaysFalse; } }

        public ISmartHandler<double> Voltage { get { return SmartHandler.Empty<double>(); } }

        public ISetableSmartHandler<bool> AllowUpdates { get; private set; }
    }

    public class VoltageMonitorHolder : IVoltageMonitor
    {
        private SmartHandlerHolder<bool> hasVoltageMonitor;
        private SmartHandlerHolder<double> voltage;
        private SmartSettableHandlerHolder<bool> allowUpdates;

        public VoltageMonitorHolder()
        {
            hasVoltageMonitor = new SmartHandlerHolder<bool>(false);
            voltage = new SmartHandlerHolder<double>(0.0);
            allowUpdates = new SmartSettableHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IVoltageMonitor monitor)
        {
            if (monitor == null)
            {
                hasVoltageMonitor.Clear();
                voltage.Clear();
                allowUpdates.Clear();
                return;
            }
            hasVoltageMonitor.SetHandler(monitor.HasVoltageMonitor);
            voltage.SetHandler(monitor.Voltage);
            allowUpdates.SetHandler(monitor.AllowUpdates);
        }

        public ISmartHandler<bool> HasVoltageMonitor { get { return hasVoltageMonitor; } }

        public ISmartHandler<double> Voltage { get { return voltage; } }

        public ISetableSmartHandler<bool> AllowUpdates { get { return allowUpdates; } }
    }
}
