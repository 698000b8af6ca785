/*
 * Declares the two exports of the native core DLL; EntryPoint maps each managed method name onto a
 * differently named export.
 */
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;

namespace ArtemisHscService
{
    class ArtemisServiceDriverWrapper
    {
        [DllImport(@"ArtemisHscService.Core.dll", EntryPoint = "StartArtemisHSCService")]
        public static extern void StartService(bool isService);

        [DllImport(@"ArtemisHscService.Core.dll", EntryPoint = "StopArtemisHSCService")]
        public static extern void StopService();
    }
}
