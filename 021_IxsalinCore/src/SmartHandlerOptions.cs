/*
 * Keeps a value in an inner SmartHandler alongside a list of option strings. Reads, writes and
 * clears go to the inner handler, and its Updated is re-fired as this object's Updated. The
 * options list is stored as given, and replacing it fires nothing.
 */
using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Smart handler that contains an array of values that it sets
    /// </summary>
    public class SmartHandlerOptions<T> : BaseSimpleUpdatable, ISmartHandlerOptions<T>
    {
        private SmartHandler<T> handler;
        public SmartHandlerOptions(T current, SimpleArray<String> options)
        {
            handler = new SmartHandler<T>(current);
            Options = options;
            AddListen(handler, FireUpdated, false);
        }

        public void ClearValue()
        {
            handler.ClearValue();
        }

        public T Value
        {
            get
            {
                return handler.Value;
            }
            set
            {
                handler.Value = value;
            }
        }

        public Core.IArray<string> Options
        {
            get;
            set;
        }
    }
}
