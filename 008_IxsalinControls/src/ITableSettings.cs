using A = Ixsalin.CoreNET.Internal;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    /// <summary>
    /// Interface for a Table Settings.
    /// </summary>
    public interface ITableSettings
    {
        /// <summary>
        /// Gets Columns.
        /// </summary>
        /// <value>Columns.</value>
        IArray<TableColumnSettings> Columns
        {
            get;
        }
    }
}
