/*
 * Binds an int property to the shared holder base, which parses its text with int.TryParse.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderInt : SmartPropertyHolderBase<int>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderInt( PropertyInfo propertyInfo ) :
            base( propertyInfo, int.TryParse )
        { }
    }
}
