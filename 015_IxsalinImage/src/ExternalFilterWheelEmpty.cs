/*
 * Implements the external filter wheel contract with fixed initial values: not connected, an empty
 * serial number, wheel type None, zero for NmrPosition, Position and Target, and state Idle. Every
 * handler is built once in the constructor and never replaced.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalFilterWheelEmpty : IExternalFilterWheel
    {
        public ExternalFilterWheelEmpty()
        {
            IsConnected = new SmartHandler<bool>(false);
            SerialNumber = new SmartHandler<string>(string.Empty);
            Type = new SmartHandler<FilterWheelType>(FilterWheelType.None);

            NmrPosition = new SmartHandler<int>(0);
            Position = new SmartHandler<int>(0);
            // Target is exposed as settable, so this assignment compiles only because SmartHandler
            // implements the settable interface.
            Target = new SmartHandler<int>(0);

            State = new SmartHandler<ExternalFilterWheelState>(ExternalFilterWheelState.Idle);
        }


        public ISmartHandler<bool> IsConnected { get; private set; }
        public ISmartHandler<string> SerialNumber { get; private set; }

        public ISmartHandler<FilterWheelType> Type { get; private set; }

        public ISmartHandler<int> NmrPosition { get; private set; }
        public ISmartHandler<int> Position { get; private set; }
        public ISetableSmartHandler<int> Target { get; private set; }

        public ISmartHandler<ExternalFilterWheelState> State { get; private set; }
    }
}
