using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class provides various extensions for IEnumerable objects.
    /// </summary>
    public class Iterators
    {
        /// <summary>
        /// This runs a for loop yielding control back each iteration.
        /// </summary>
        public static IEnumerable<int> ForwardLoop(int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                yield return i;
            }
        }

        /// <summary>
        /// This runs a for loop yielding control back each iteration.
        /// </summary>
        public static IEnumerable<int> ForwardLoop(int start, int end, int increment)
        {
            for (int i = start; i < end; i += increment)
            {
                yield return i;
            }
        }

        /// <summary>
        /// This runs a for loop yielding control back each iteration.
        /// </summary>
        public static IEnumerable<int> BackwardLoop(int start, int end = 0)
        {
            for (int i = start; i >= end; i--)
            {
                yield return i;
            }
        }

        /// <summary>
        /// This runs a for loop yielding control back each iteration.
        /// </summary>
        public static IEnumerable<int> BackwardLoop(int start, int end, int increment)
        {
            for (int i = start; i >= end; i -= increment)
            {
                yield return i;
            }
        }
    }
}
