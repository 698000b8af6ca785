/*
 * Exposes a fixed Values array filled through SetFrom from whichever IFilters is passed to Set. A
 * null source, also reached through Clear, empties it instead. FilterWheelHolder drives it from
 * the selected wheel.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FiltersHolder : IFilters
    {
        private SimpleArrayHolder<IFilter> values;

        public FiltersHolder()
        {
            values = new SimpleArrayHolder<IFilter>();
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IFilters filters)
        {
            if (filters == null)
            {
                values.Clear();
                return;
            }

            values.SetFrom(filters.Values);
        }

        public Core.IArray<IFilter> Values
        {
            get
            {
                return values;
            }
        }
    }
}
