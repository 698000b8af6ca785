/*
 * Holds a snapshot of saturation and brightness as plain integers, zero by default. The values are
 * copied either from a live ISaturationFilter's current settings or from another details object.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class SaturationFilterDetails : ISaturationFilterDetails
    {
        public SaturationFilterDetails()
        {
            this.Saturation = 0;
            this.Brightness = 0;
        }

        public SaturationFilterDetails(ISaturationFilter filter)
        {
            this.SetFrom(filter);
        }

        public SaturationFilterDetails(ISaturationFilterDetails details)
        {
            this.SetFrom(details);
        }

        /// <summary>
        /// Reads the current values of the filter's ranged settings; later changes to the filter do
        /// not appear here.
        /// </summary>
        public void SetFrom(ISaturationFilter filter)
        {
            this.Saturation = filter.Saturation.Value.Value;
            this.Brightness = filter.Brightness.Value.Value;
        }

        public void SetFrom(ISaturationFilterDetails details)
        {
            this.Saturation = details.Saturation;
            this.Brightness = details.Brightness;
        }

        public int Saturation
        {
            get;
            private set;
        }

        public int Brightness
        {
            get;
            private set;
        }
    }
}
