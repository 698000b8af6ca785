/*
 * Groups one cooler reading: flags, power level and its range, setpoint, and a validity marker.
 */
using Ixsalin.Core;

namespace ASCOM.Ixsalin
{
    struct CoolerData
    {
        internal ArtemisCoolerFlags flags;
        internal int level;
        internal int minlvl;
        internal int maxlvl;
        internal int setpoint;
        internal bool isValid;        
    }
}
