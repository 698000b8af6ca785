/*
 * Voltage reading with an availability flag and a settable switch for whether updates are allowed.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IVoltageMonitor
    {
        ISmartHandler<Boolean> HasVoltageMonitor { get; }
        ISmartHandler<double> Voltage { get; }

        ISetableSmartHandler<Boolean> AllowUpdates { get; }
    }
}
