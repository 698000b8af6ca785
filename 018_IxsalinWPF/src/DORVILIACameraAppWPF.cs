using System;
using Ixsalin.Image.DORVILIA;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    public class DORVILIACameraAppWPF : DORVILIAApp
    {
        /// <summary>
        /// Same wiring for DORVILIA cameras: WPF image helper, then WPF initialisation.
        /// </summary>
        protected DORVILIACameraAppWPF(
            String appName,
            ITimingHelper timing)
            : base(appName, timing, new OSHelperImageWPF())
        {
            InitWPF.Init();
        }
    }
}
