using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Tracks a device's connection as observable status, connected flag and error message, with a
    /// Connect/Disconnect toggle that runs the caller's actions. DeviceConnection and
    /// ThreadSafeDeviceConnection follow the same logic, but the latter builds its handlers with a
    /// timing helper. DeviceConnectionEmpty is a fixed not-connected placeholder,
    /// DeviceConnectionHolder forwards to a swappable connection, and the extender methods turn
    /// status into checks and log text.
    /// </summary>
    public static class IDeviceConnectionExtender
    {
        public static bool IsConnected(this IDeviceConnection connection)
        {
            // Reads Status directly rather than the derived IsConnected handler.
            return connection.Status.Value == DeviceConnectionStatus.Connected;
        }

        /// <summary>
        /// error is set in both cases. On success it is "name&lt;tab&gt;Connected"; otherwise the
        /// error message is appended as a third tab-separated field, e.g.
        /// "Camera&lt;tab&gt;FailedToConnect&lt;tab&gt;message".
        /// </summary>
        public static bool CheckConnected(this IDeviceConnection connection, string name, out string error)
        {
            if (connection.Status.Value == DeviceConnectionStatus.Connected)
            {
                error = string.Format("{0}\t{1}", name, connection.Status.Value);
                return true;
            }

            error = string.Format("{0}\t{1}\t{2}", name, connection.Status.Value, connection.ErrorMessage.Value);
            return false;
        }

        /// <summary>
        /// The error message is included only for FailedToConnect, because the other states'
        /// messages just repeat the status.
        /// </summary>
        public static string Print(this IDeviceConnection connection)
        {
            if (connection.Status.Value == DeviceConnectionStatus.FailedToConnect)
            {
                return string.Format("{0}\t{1}", connection.Status.Value, connection.ErrorMessage.Value);
            }

            return string.Format("{0}", connection.Status.Value);
        }
    }

    public class DeviceConnection : BaseListener, IDeviceConnection
    {
        SmartHandler<DeviceConnectionStatus> status;
        SmartHandler<bool> isConnected;
        SmartHandler<string> errorMessage;
        /// <summary>
        /// Shared placeholder returned by Empty, separate from the one in
        /// ThreadSafeDeviceConnection.
        /// </summary>
        private static IDeviceConnection empty = new DeviceConnectionEmpty();

        public static IDeviceConnection Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Wraps the plain connect and disconnect actions in SmartActions and passes them to the
        /// main constructor.
        /// </summary>
        public DeviceConnection(Action onConnect, Action onDisconnect)
            :this(new SmartAction(onConnect, null), new SmartAction(onDisconnect, null))
        {
        }

        public DeviceConnection(ISmartAction onConnect, ISmartAction onDisconnect)
        {
            this.ConnectToggle = new SmartToggle(onConnect, "Connect", onDisconnect, "Disconnect");
            status = new SmartHandler<DeviceConnectionStatus>(
                DeviceConnectionStatus.NotConnected);
            isConnected = new SmartHandler<bool>(false);
            errorMessage = new SmartHandler<string>("Not Connected");
            // isConnected is derived from status by this listener, so it stays in step with each
            // status change and is never set directly.
            AddListen(status, () => isConnected.Value = status.Value == DeviceConnectionStatus.Connected, false);

        }

        /// <summary>
        /// Each state setter writes the message before the status, so listeners reacting to the
        /// status change already see the matching message.
        /// </summary>
        public void SetDisconnected()
        {
            errorMessage.Value = "Not Connected";
            status.Value = DeviceConnectionStatus.NotConnected;
        }

        public void SetConnecting()
        {
            errorMessage.Value = "Connecting";
            status.Value = DeviceConnectionStatus.Connecting;
        }

        public void SetConnected()
        {
            errorMessage.Value = "Connected";
            status.Value = DeviceConnectionStatus.Connected;
        }

        /// <summary>
        /// The given error text is kept so that Print and CheckConnected can report it.
        /// </summary>
        public void SetFailedToConnect(string error)
        {
            errorMessage.Value = error;
            status.Value = DeviceConnectionStatus.FailedToConnect;
        }

        public ISmartToggle ConnectToggle { get; private set; }
        public ISmartHandler<DeviceConnectionStatus> Status { get { return status; } }
        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }
    }

    /// <summary>
    /// Same state logic as DeviceConnection, but each handler is a ThreadSafeSmartHandler created
    /// with the timing helper.
    /// </summary>
    public class ThreadSafeDeviceConnection : BaseListener, IDeviceConnection
    {
        ThreadSafeSmartHandler<DeviceConnectionStatus> status;
        ThreadSafeSmartHandler<bool> isConnected;
        ThreadSafeSmartHandler<string> errorMessage;
        private static IDeviceConnection empty = new DeviceConnectionEmpty();

        public static IDeviceConnection Empty
        {
            get
            {
                return empty;
            }
        }

        public ThreadSafeDeviceConnection(ITimingHelper timing, Action onConnect, Action onDisconnect)
            :this(timing, new SmartAction(onConnect, null), new SmartAction(onDisconnect, null))
        {
        }

        public ThreadSafeDeviceConnection(ITimingHelper timing, ISmartAction onConnect, ISmartAction onDisconnect)
        {
            this.ConnectToggle = new SmartToggle(onConnect, "Connect", onDisconnect, "Disconnect");
            status = new ThreadSafeSmartHandler<DeviceConnectionStatus>(timing,
                DeviceConnectionStatus.NotConnected);
            isConnected = new ThreadSafeSmartHandler<bool>(timing, false);
            errorMessage = new ThreadSafeSmartHandler<string>(timing, "Not Connected");
            // Same derived connected flag as in DeviceConnection, here built on the thread-safe
            // handlers.
            AddListen(status, () => isConnected.Value = status.Value == DeviceConnectionStatus.Connected, false);

        }

        public void SetDisconnected()
        {
            errorMessage.Value = "Not Connected";
            status.Value = DeviceConnectionStatus.NotConnected;
        }

        public void SetConnecting()
        {
            errorMessage.Value = "Connecting";
            status.Value = DeviceConnectionStatus.Connecting;
        }

        public void SetConnected()
        {
            errorMessage.Value = "Connected";
            status.Value = DeviceConnectionStatus.Connected;
        }

        public void SetFailedToConnect(string error)
        {
            errorMessage.Value = error;
            status.Value = DeviceConnectionStatus.FailedToConnect;
        }

        public ISmartToggle ConnectToggle { get; private set; }
        public ISmartHandler<DeviceConnectionStatus> Status { get { return status; } }
        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }
    }

    /// <summary>
    /// Placeholder connection with no setters, so its status stays NotConnected and IsConnected
    /// comes from SmartHandler.AlwaysFalse.
    /// </summary>
    public class DeviceConnectionEmpty : IDeviceConnection
    {
        SmartHandler<DeviceConnectionStatus> status;
        SmartHandler<string> errorMessage;

        public DeviceConnectionEmpty()
        {
            // This toggle gets a single label and no actions.
            ConnectToggle = new SmartToggle("No Connection");
            status = new SmartHandler<DeviceConnectionStatus>(DeviceConnectionStatus.NotConnected);
               errorMessage = new SmartHandler<string>("Not Availble");
        }

        public ISmartToggle ConnectToggle { get; private set; }
        public ISmartHandler<DeviceConnectionStatus> Status { get { return status; } }
        public ISmartHandler<bool> IsConnected { get { return SmartHandler.AlwaysFalse; } }
        public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }
    }


    public class DeviceConnectionHolder :  IDeviceConnection
    {
        SmartToggleHolder connectionToggle;
        SmartHandlerHolder<DeviceConnectionStatus> status;
        SmartHandlerHolder<bool> isConnected;
        SmartHandlerHolder<string> errorMessage;

        public DeviceConnectionHolder()
        {
            // These defaults are what a holder reports before any connection is set.
            this.connectionToggle = new SmartToggleHolder("No Connection");
            status = new SmartHandlerHolder<DeviceConnectionStatus>(
                DeviceConnectionStatus.NotConnected);
               isConnected = new SmartHandlerHolder<bool>();
               errorMessage = new SmartHandlerHolder<string>("Not Connected");

        }

        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// A null connection, which is what Clear passes, detaches the toggle and all three
        /// handlers. A non-null one rebinds all four together, so they never point at different
        /// connections.
        /// </summary>
        public void Set(IDeviceConnection connection)
        {
            if (connection == null)
            {
                connectionToggle.Set(null);
                status.SetHandler(null);
                isConnected.SetHandler(null);
                errorMessage.SetHandler(null);
                return;
            }

            connectionToggle.Set(connection.ConnectToggle);
            status.SetHandler(connection.Status);
            isConnected.SetHandler(connection.IsConnected);
            errorMessage.SetHandler(connection.ErrorMessage);
        }

        public ISmartToggle ConnectToggle { get { return connectionToggle; } }
        public ISmartHandler<DeviceConnectionStatus> Status { get { return status; } }
        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartHandler<string> ErrorMessage { get { return errorMessage; } }
    }
}
