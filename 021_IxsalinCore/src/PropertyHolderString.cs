using System.Reflection;
using System.Xml.Linq;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderString : PropertyHolderBase, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public PropertyHolderString( PropertyInfo propertyInfo ) :
            base( propertyInfo )
        { }
        /// <summary>
        /// Write to XML.
        /// </summary>
        public void WriteToXML( XmlWriter writer, object host )
        {
            PropertyHolderBase.WriteString( this, writer, host );
        }
        /// <summary>
        /// Read from XML.
        /// </summary>
        public void ReadFromXML( XElement element, object host )
        {
            PropertyHolderBase.TryReadString( this, element, host );
        }
        /// <summary>
        /// Write to binary.
        /// </summary>
        public void WriteToBytes( SimpleArray<byte> bytes, object host )
        {
            PropertyHolderBase.WriteString( this, bytes, host );
        }
    }
}
