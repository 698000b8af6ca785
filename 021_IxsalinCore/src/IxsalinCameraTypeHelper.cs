/*
 * Maps a pair of vid and pid numbers to an IxsalinCameraType. The vid is checked first against two
 * accepted values, and only then is pid looked up, so under any other vid every pid gives Unknown.
 * The pid table does not depend on which of the two accepted vid values was given.
 */
using ArtemisDLL.NET;

namespace Ixsalin.Core
{
    public static class IxsalinCameraTypeHelper
    {
        public static IxsalinCameraType GetType(int vid, int pid)
        {

            // Example: GetType(1204, 57139) passes this check and returns Ixsalin420, while
            // GetType(1000, 57139) returns Unknown here without reaching the switch. Adding a vid
            // means extending this condition; adding a pid means adding a case below.
            if(vid != 8423 
                && vid != 1204)
                return IxsalinCameraType.Unknown;


            // Only exact pid matches count, so numbers between the listed cases, such as 57129 or
            // 57143, fall to the default and give Unknown. A pid listed twice would not compile,
            // because C# rejects duplicate case labels.
            switch (pid)
            {
                // The cases from 57128 to 57168 return the Ixsalin-named types. The listed values
                // are not contiguous, and 57168 stands 17 above the 57151 case before it.
                case 57128:
                    return IxsalinCameraType.IxsalinLargeFormatCamera;
                case 57132:
                    return IxsalinCameraType.Ixsalin314L;
                case 57133:
                    return IxsalinCameraType.Ixsalin314E;
                case 57134:
                    return IxsalinCameraType.IxsalinTitan;
                case 57136:
                    return IxsalinCameraType.Ixsalin320E;
                case 57137:
                    return IxsalinCameraType.Ixsalin383L;
                case 57139:
                    return IxsalinCameraType.Ixsalin420;
                case 57140:
                    return IxsalinCameraType.Ixsalin450;
                case 57141:
                    return IxsalinCameraType.Ixsalin428ex;
                case 57142:
                    return IxsalinCameraType.Ixsalin460ex;
                case 57146:
                    return IxsalinCameraType.Ixsalin490ex;
                case 57147:
                    return IxsalinCameraType.IxsalinT5;
                case 57148:
                    return IxsalinCameraType.IxsalinOne;
                case 57149:
                    return IxsalinCameraType.Ixsalin414ex;
                case 57150:
                    return IxsalinCameraType.Ixsalin4120ex;
                case 57151:
                    return IxsalinCameraType.IxsalinInfinity;
                case 57168:
                    return IxsalinCameraType.Ixsalin16200;
                // Cases 57256 to 57275 form the ArtemisCCD-named group, again with gaps such as
                // 57257, 57258 and 57263.
                case 57256:
                    return IxsalinCameraType.ArtemisCCDLF4011000;
                case 57259:
                    return IxsalinCameraType.ArtemisCCDQS50;
                case 57260:
                    return IxsalinCameraType.ArtemisCCDTS14;
                case 57261:
                    return IxsalinCameraType.ArtemisCCDQS14;
                case 57262:
                    return IxsalinCameraType.ArtemisCCDQS03;
                case 57264:
                    return IxsalinCameraType.ArtemisCCDTS20;
                case 57267:
                    return IxsalinCameraType.ArtemisCCDFS20;
                case 57268:
                    return IxsalinCameraType.ArtemisCCDFS50;
                case 57269:
                    return IxsalinCameraType.ArtemisCCDFS28;
                case 57270:
                    return IxsalinCameraType.ArtemisCCDFS60;
                case 57271:
                    return IxsalinCameraType.ArtemisCCDKS11000p;
                case 57272:
                    return IxsalinCameraType.ArtemisCCDFS90;
                case 57275:
                    return IxsalinCameraType.ArtemisCCDVS;

                // Two pid values, 243 and 57280, share one result, so both are reported as
                // IxsalinFX3Blank.
                case 243:
                case 57280:
                    return IxsalinCameraType.IxsalinFX3Blank;
                // From 57280 to 57311 every number has its own case, so this run, unlike the
                // earlier groups, has no gaps.
                case 57281:
                    return IxsalinCameraType.IxsalinHorizon;
                case 57282:
                    return IxsalinCameraType.SonyIMX428;
                case 57283:
                    return IxsalinCameraType.IxsalinHorizon2;
                case 57284:
                    return IxsalinCameraType.SonyIMX249;
                case 57285:
                    return IxsalinCameraType.SonyIMX304;
                case 57286:
                    return IxsalinCameraType.TOPBIOHorizon;
                case 57287:
                    return IxsalinCameraType.SonyIMX428EC;
                case 57288:
                    return IxsalinCameraType.SonyIMX455;
                case 57289:
                    return IxsalinCameraType.TOPBIO12M;
                case 57290:
                    return IxsalinCameraType.E2V;
                case 57291:
                    return IxsalinCameraType.SonyIMX249F;
                case 57292:
                    return IxsalinCameraType.TOPBIO7M;
                case 57293:
                    return IxsalinCameraType.SonyIMX455_100;
                case 57294:
                    return IxsalinCameraType.E2V_BI;
                case 57295:
                    return IxsalinCameraType.SonyIMX571;
                case 57296:
                    return IxsalinCameraType.E2V_47;
                case 57297:
                    return IxsalinCameraType.E2V_47_BI;
                case 57298:
                    return IxsalinCameraType.Apx9;
                case 57299:
                    return IxsalinCameraType.ChemiMOS;
                case 57300:
                    return IxsalinCameraType.TFS_12K;
                case 57301:
                    return IxsalinCameraType.DORVILIA_Mini;
                case 57302:
                    return IxsalinCameraType.LF60;
                case 57303:
                    return IxsalinCameraType.iBrightC9;
                case 57304:
                    return IxsalinCameraType.iBrightC9R;
                case 57305:
                    return IxsalinCameraType.COSMOS60;
                case 57306:
                    return IxsalinCameraType.ChemiMOS_FW;
                case 57307:
                    return IxsalinCameraType.FluoroQuant2_2;
                case 57308:
                    return IxsalinCameraType.E2V_42_BI;
                case 57309:
                    return IxsalinCameraType.ChemiMOS_26;
                case 57310:
                    return IxsalinCameraType.APX60_CLC;
                case 57311:
                    return IxsalinCameraType.TOPBIO2M;

                // The two DORVILIA entries sit well below the other pids, at 43520 and 43521, and
                // are matched like any other case.
                case 43520:
                    return IxsalinCameraType.DORVILIA_760;
                case 43521:
                    return IxsalinCameraType.DORVILIA_726;

                // Unknown is the single fallback for both a rejected vid and an unlisted pid, so a
                // caller cannot tell these two cases apart from the result.
                default:
                    return IxsalinCameraType.Unknown;
            }
        }
    }
}
