using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    /// <summary>
    /// General helper class for smart handlers
    /// </summary>
    public class SmartHandlerHelper
    {

        /// <summary>
        /// Creates a smart handler that updates based on the enum under the current handler.
        /// </summary>
        /// <param name="handler">setable handler to get value from</param>
        /// <returns>smart handler</returns>
        public ISetableSmartHandler<Enum> CreateSmartEnumHandler<T>(ISetableSmartHandler<T> handler)
        {
            return new SmartEnumHandler<T>(handler);
        }
    }
}
