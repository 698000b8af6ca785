using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderGUID : PropertyHolderBase, IPropertyHolder
    {

        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public PropertyHolderGUID( PropertyInfo propertyInfo ) :
            base( propertyInfo )
        { }

        /// <summary>
        /// Write to XML.
        /// </summary>
        public void WriteToXML( XmlWriter writer, object host )
        {
            PropertyHolderBase.WriteGUID( this, writer, host );
        }
        /// <summary>
        /// Read from XML.
        /// </summary>
        public void ReadFromXML( XElement element, object host )
        {
            PropertyHolderBase.TryReadGUID( this, element, host );
        }
        /// <summary>
        /// Write to bytes.
        /// </summary>
        public void WriteToBytes( SimpleArray<byte> bytes, object host )
        {
            PropertyHolderBase.WriteGUID( this, bytes, host );
        }
    }
}
