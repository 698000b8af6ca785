/*
 * Serializes the number inside a range-double property of a host object. It writes that number as
 * an invariant-culture XML element, reads it back into the same object, and appends it to a byte
 * buffer. Each method returns without doing anything when the host's property is null.
 */
using System.Reflection;
using System.Xml.Linq;
using System.Xml;
using System.Globalization;

namespace Ixsalin.Core
{
    public class PropertyHolderSmartRangeDouble : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderSmartRangeDouble( PropertyInfo propertyInfo )
            : base( propertyInfo )
        { }

        /// <summary>
        /// Write to XML.
        /// </summary>
        public void WriteToXML( XmlWriter writer, object host )
        {
            ISmartRangeDouble obj = this.GetValue<ISmartRangeDouble>( host );
            if( null == obj )
            {
                return;
            }
            writer.WriteElementString( Name, obj.Value.Value.ToString( CultureInfo.InvariantCulture ) );
        }
        /// <summary>
        /// Read from XML.
        /// </summary>
        public void ReadFromXML( XElement element, object host )
        {
            ISmartRangeDouble obj = this.GetValue<ISmartRangeDouble>( host );
            if( null == obj )
            {
                return;
            }
            XElement child = element.Element( Name );
            if( null == child )
            {
                return;
            }
            double num;
            // The invariant parse runs first, so text written by this class always reads back. The
            // current-culture parse then catches locally formatted numbers. If both fail, the
            // stored value is left unchanged.
            if( false == double.TryParse( child.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out num )
                && false == double.TryParse( child.Value, out num ) )
            {
                return;
            }
            // Assigns through the nested Value, so the host keeps the same range object.
            obj.Value.Value = num;
        }
        /// <summary>
        /// Write to bytes.
        /// </summary>
        public void WriteToBytes( SimpleArray<byte> bytes, object host )
        {
            ISmartRangeDouble obj = this.GetValue<ISmartRangeDouble>( host );
            if( null == obj )
            {
                return;
            }
            BytesHelper.AddDouble( obj.Value.Value, bytes );
        }
    }
}
