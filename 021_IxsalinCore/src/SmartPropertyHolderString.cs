/*
 * Binds a string property to the shared holder base with a parser that passes the text through
 * unchanged.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderString : SmartPropertyHolderBase<string>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderString( PropertyInfo propertyInfo ) :
            base( propertyInfo, ParseString )
        { }

        private static bool ParseString( string text, out string value )
        {
            // Never fails, so any text, empty included, becomes the value.
            value = text;
            return true;
        }
    }
}
