using System;
using A = Ixsalin.CoreNET.Internal;
using Ixsalin.CoreNET.Internal;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
    /// <summary>
    /// Interface for a Table Search control.
    /// </summary>
    public interface ITableSearchControl
    {
        /// <summary>
        /// Searches the specified pattern.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        void Search(string pattern);

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        IProgressInfo Progress
        {
            get;
        }
    }
}
