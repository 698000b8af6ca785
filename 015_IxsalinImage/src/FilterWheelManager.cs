using System.IO;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FilterWheelManager : BaseListener, IFilterWheelManager
    {
        private ICamera2 camera;
        private FilterWheelHolder filterWheel;

        public FilterWheelManager(
            ITimingHelper timing,
            string settingsDir,
            IArtemisDLL dll,
            ICamera2 camera)
        {
            this.camera = camera;

            filterWheel = new FilterWheelHolder();

            DeviceManager = AddChild(new DeviceManagerFilterWheel(timing, settingsDir, dll, false, false));
            ConnectDisconnectToggle = new SmartToggle(Connect, "Connect", Disconnect, "Disconnect");
            Type = new SmartHandler<FilterWheelSource>(FilterWheelSource.None);
            AddListen(Type, OnTypeChanged);

#if !DEBUG
            AddSaveFile(this, Path.Combine(settingsDir, "FilterWheelManager.txt"));
#endif
        }

        private void Connect()
        {
            var type = Type.Value;

            if (type == FilterWheelSource.External)
            {
                DeviceManager.ConnectDisconnectToggle.DoOn();
            }
        }

        private void Disconnect()
        {
            DeviceManager.ConnectDisconnectToggle.DoOff();
        }

        private void OnTypeChanged()
        {
            switch (Type.Value)
            {
                case FilterWheelSource.None:
                    filterWheel.Set(FilterWheelEmpty.Empty);
                    break;
                case FilterWheelSource.Internal:
                    filterWheel.Set(camera.FilterWheel);
                    break;
                case FilterWheelSource.External:
                    filterWheel.Set(DeviceManager.FilterWheel);
                    break;
                default:
                    break;
            }
        }

        #region IFilterWheelManager

        public ISetableSmartHandler<FilterWheelSource> Type { get; private set; }

        public IFilterWheel FilterWheel
        {
            get { return filterWheel; }
        }

        public IDeviceManagerFilterWheel DeviceManager { get; private set; }

        public Core.ISmartToggle ConnectDisconnectToggle { get; private set; }
        #endregion
    }
}
