using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Helper class that determines the number of Proceesor on the system
    /// </summary>
    public class ProcessorHelper
    {
        #region Number of Processor
        /// <summary>
        /// Gets the number of procesor on the system.
        /// </summary>
        /// <value>The nmr processor.</value>
        public static int NmrProcessor
        {
            get { return NmrProc; }
        }
        #endregion

        #region .cctor
        static ProcessorHelper()
        {
            NmrProc = Environment.ProcessorCount;
        }
        #endregion
        #region Data
        // internal data
        private static int NmrProc;
        #endregion
    }
}
