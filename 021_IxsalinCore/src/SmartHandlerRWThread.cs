using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// A handler that allows the main thread to read and the other thread to write freely, and launch events at it's leasure
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    public class SmartHandlerRWThread<T> : BaseSimpleUpdatable, ISetableSmartHandler<T>
    {
        private T value;
        private T initValue;
        private object padlock;

        public SmartHandlerRWThread(T value = default(T))
        {
            this.value = value;
            this.initValue = value;
            this.padlock = new object();
        }

        public T Value
        {
            get
            {
                lock (padlock) { return value; }
            }
            set
            {
                lock (padlock) { this.value = value; }
                FireUpdated();
            }
        }

        public void ClearValue()
        {
            Value = initValue;
        }
    }
}
