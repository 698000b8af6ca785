/*
 * Binds a TimeSpan property to the shared holder base, which parses its text with
 * TimeSpan.TryParse, such as 01:30:00.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderTimeSpan : SmartPropertyHolderBase<TimeSpan>, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public SmartPropertyHolderTimeSpan( PropertyInfo propertyInfo ) :
            base( propertyInfo, TimeSpan.TryParse )
        { }
    }
}
