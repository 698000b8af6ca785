/*
 * Reports whether a trace logger exists and offers a settable switch that enables it.
 */
using Ixsalin.Core;

namespace FilterWheelDriver.Core.Model
{
    public interface ITraceLogger
    {
        ISmartHandler<bool> HasTraceLogger { get; }
        ISetableSmartHandler<bool> Enabled { get; }
    }
}
