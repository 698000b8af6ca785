using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// Class that returns whatever object is in T. All values are static.
    /// Will not report changes.
    /// </summary>
    /// <typeparam name="T">Type of handler</typeparam>
    public class SmartHandlerEmpty<T> : BaseSimpleUpdatable, ISmartHandler<T>
    {
        /// <summary>
        /// Creates a smart handler with a default value of T. 
        /// Used internally and not really that useful. Use SmartHandler.Empty
        /// Events will never fire for this object
        /// </summary>
        public SmartHandlerEmpty()
        {
            Value = default(T);
        }

        public T Value
        {
            get;
            private set;
        }
    }
}
