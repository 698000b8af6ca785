/*
 * Precharge reading with an availability flag and a settable switch that says whether updates are
 * allowed.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPrechargeMonitor
    {
        ISmartHandler<bool> HasPrechargeMonitor { get; }
        ISmartHandler<int> Precharge { get; }

        ISetableSmartHandler<Boolean> AllowUpdates { get; }
    }
}
