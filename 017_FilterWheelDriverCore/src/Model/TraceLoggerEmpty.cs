/*
 * ITraceLogger used when no real logger exists: HasTraceLogger always reports false, while Enabled
 * is a plain settable handler that the dialog's Trace toggle can still read and write; one
 * instance is shared through Empty.
 */
using Ixsalin.Core;

namespace FilterWheelDriver.Core.Model
{
    public class TraceLoggerEmpty : ITraceLogger
    {
        private static ITraceLogger empty = new TraceLoggerEmpty();

        public TraceLoggerEmpty()
        {
            this.Enabled = new SmartHandler<bool>();
        }

        public ISmartHandler<bool> HasTraceLogger { get { return SmartHandler.AlwaysFalse; } }

        public ISetableSmartHandler<bool> Enabled { get; private set; }

        public static ITraceLogger Empty { get { return empty; } }
    }
}
