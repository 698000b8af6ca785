using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// Creates a class that converts one type into another type.
    /// Very useful for displaying information.
    /// As a result this does not implement ISetableHandler
    /// </summary>
    /// <typeparam name="T">Type it comes from</typeparam>
    /// <typeparam name="U">Type it goes to</typeparam>
    public class SmartHandlerConverter<T, U> : BaseSimpleUpdatable, ISmartHandler<U>
    {
        private ISmartHandler<T> handler;
        private Func<T, U> converter;
        private U value;

        public SmartHandlerConverter(ISmartHandler<T> handler, Func<T, U> converter)
        {
            this.handler = handler;
            this.converter = converter;
            AddListen(handler, () =>
            {
                Tools.Update<U>(ref value, converter(handler.Value), FireUpdated);
            }, true);
        }

        public U Value
        {
            get
            {
                return value;
            }
        }
    }
}
