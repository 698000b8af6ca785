/*
 * Describes an external filter wheel as handlers for connection, serial number, type, NmrPosition,
 * current position and state. Target is the only settable handler.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IExternalFilterWheel
    {
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<string> SerialNumber { get; }

        ISmartHandler<FilterWheelType> Type { get; }

        ISmartHandler<int> NmrPosition { get; }
        ISmartHandler<int> Position { get; }
        ISetableSmartHandler<int> Target { get; }

        ISmartHandler<ExternalFilterWheelState> State { get; }
    }
}
