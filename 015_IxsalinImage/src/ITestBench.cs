/*
 * Two contracts. The test bench flashes a bulb or several flashes, reads guide info, sets VID and
 * PID values, and toggles camera, downlight, trigger and flash power. The connection exposes one
 * bench.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITestBench
    {
        void Flash(int bulbID, TimeSpan time);
        void FlashMulti(int nmrFlash);
        int GetGuideInfo();
        void SetVIDPID(int vid, int pid);

        ISmartHandler<bool> IsConnected { get; }
        ISmartToggle  CameraPower { get; }
        ISmartToggle  DownlightPower { get; }
        ISmartToggle  Trigger { get; }
        ISmartToggle FlashPower { get; }
    }

    public interface ITestBenchConnection
    {
        ITestBench TestBench { get; }
    }
}
