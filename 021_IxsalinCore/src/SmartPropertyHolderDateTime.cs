/*
 * Binds a DateTime property to the shared holder base, which parses its text with
 * DateTime.TryParse under the current culture.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderDateTime : SmartPropertyHolderBase<DateTime>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderDateTime( PropertyInfo propertyInfo ) :
            base( propertyInfo, DateTime.TryParse )
        { }
    }
}
