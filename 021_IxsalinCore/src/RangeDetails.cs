/*
 * Holds a single Value, set by the constructor or through the property.
 */
namespace Ixsalin.Core
{
    public class RangeDetails : SettingsDetailsBase<IRangeDetails>, IRangeDetails
    {
        public RangeDetails(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
    }
}
