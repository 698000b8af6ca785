using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Table updator.
    /// </summary>
    public interface ITableUpdator : ITable, IUpdatable
    {
        /// <summary>
        /// Fires the updated.
        /// </summary>
        void FireUpdated();

        /// <summary>
        /// Fires the search complete.
        /// </summary>
        void FireSearchComplete();
    }
}
