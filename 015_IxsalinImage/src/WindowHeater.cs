using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The window heater of a camera: whether it has one, and its power, sent to the camera on change.
    /// </summary>
    public class WindowHeater : BaseListener, IWindowHeater
    {
        private static IWindowHeater empty = new WindowHeaterEmpty();
        public static IWindowHeater Empty { get { return empty; } }

        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> hasWindowHeater;
        private SmartRangeInt power;

        public WindowHeater(IArtemisDLL dll)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            this.hasWindowHeater = new SmartHandler<bool>(false);
            this.power = SmartRangeInt.CreateLinear(0, 255, 0, 1);
            AddListen(this.power.Value, OnPowerChanged);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            int current = 0;
            this.hasWindowHeater.Value = handle != IntPtr.Zero && this.dll.GetWindowHeaterPower(handle, out current);
            if (this.hasWindowHeater.Value)
            {
                this.power.Value.Value = current;
            }
        }

        private void OnPowerChanged()
        {
            if (this.hasWindowHeater.Value)
            {
                this.dll.SetWindowHeaterPower(this.handle, this.power.Value.Value);
            }
        }

        public ISmartHandler<bool> HasWindowHeater { get { return hasWindowHeater; } }

        public ISmartRangeInt Power { get { return power; } }
    }

    public class WindowHeaterEmpty : IWindowHeater
    {
        public ISmartHandler<bool> HasWindowHeater { get { return SmartHandler.AlwaysFalse; } }

        public ISmartRangeInt Power { get { return SmartRangeInt.Empty; } }
    }

    public class WindowHeaterHolder : IWindowHeater
    {
        private SmartHandlerHolder<bool> hasWindowHeater;
        private SmartRangeIntHolder power;

        public WindowHeaterHolder()
        {
            hasWindowHeater = new SmartHandlerHolder<bool>(false);
            power = new SmartRangeIntHolder();
        }

        public void Clear()
        {
            SetFrom(null);
        }

        public void SetFrom(IWindowHeater windowHeater)
        {
            if (windowHeater == null)
            {
                hasWindowHeater.Clear();
                power.Clear();
                return;
            }
            hasWindowHeater.SetHandler(windowHeater.HasWindowHeater);
            power.SetFrom(windowHeater.Power);
        }

        public ISmartHandler<bool> HasWindowHeater { get { return hasWindowHeater; } }

        public ISmartRangeInt Power { get { return power; } }
    }
}
