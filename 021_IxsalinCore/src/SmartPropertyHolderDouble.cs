using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderDouble : SmartPropertyHolderBase<double>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderDouble( PropertyInfo propertyInfo ) :
            base( propertyInfo, double.TryParse )
        { }
    }
}
