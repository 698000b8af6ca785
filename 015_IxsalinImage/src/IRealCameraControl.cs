/*
 * Control over an IRealCamera with the same hot-pixel actions, finish notice, end time and state
 * as the camera, but without the presence flag or column repair.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IRealCameraControl : IManageableCameraControlBase<IRealCamera>
    {
        ISmartAction ClearHotPixels { get; }
        ISmartAction ReCalcHotPixels { get; }
        ISmartAction CancelHotPixelCalc { get; }
        ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; }
        ISmartHandler<DateTime> HotPixelCalcEndTime { get; }
        ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; }
    }
}
