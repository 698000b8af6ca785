using Ixsalin.Core;
using A = Ixsalin.CoreNET.Internal;
using Ixsalin.CoreNET.Internal;

namespace Ixsalin.Controls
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
