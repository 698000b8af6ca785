/*
 * Binds a bool property to the shared holder base, which parses its text with bool.TryParse in any
 * letter case.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderBool : SmartPropertyHolderBase<bool>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderBool( PropertyInfo propertyInfo ) :
            base( propertyInfo, bool.TryParse )
        { }
    }
}
