/*
 * Binds a double property to the shared holder base with a parser that accepts invariant or local
 * text, and overrides XML writing to emit invariant-culture text.
 */
using System.Reflection;
using System.Xml;
using System.Globalization;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderDouble : SmartPropertyHolderBase<double>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderDouble( PropertyInfo propertyInfo ) :
            base( propertyInfo, TryParse )
        { }

        /// <summary>
        /// Write to XML.
        /// </summary>
        public override void WriteToXML( XmlWriter writer, object host )
        {
            var handler = GetValue<ISmartHandler<double>>( host );
            // When the host's handler is null, no element is written.
            if( handler != null )
                writer.WriteElementString( Name, handler.Value.ToString( CultureInfo.InvariantCulture ) );
        }

        static bool TryParse( string text, out double value )
        {
            // Invariant first, so written files read back alike on every culture; current culture
            // is the fallback.
            return double.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out value )
                || double.TryParse( text, out value );
        }
    }
}
