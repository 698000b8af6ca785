/*
 * Controllable camera that adds hot-pixel management: clear, recalculate and cancel actions, a
 * finish notice with results, end time, a presence flag and calculation state, plus column repair.
 * IRealCameraControl repeats these members except HasHotPixels and ColumnRepair.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IRealCamera : IControllableCamera, ICamera
    {
        ISmartAction ClearHotPixels { get; }
        ISmartAction ReCalcHotPixels { get; }
        ISmartAction CancelHotPixelCalc { get; }
        ISmartFunction<IPermanentHotPixelResults> HotPixelCalcFinished { get; }
        ISmartHandler<DateTime> HotPixelCalcEndTime { get; }
        ISmartHandler<Boolean> HasHotPixels { get; }
        ISmartHandler<PermanentHotPixelCalcState> HotPixelCalcState { get; }

        ICameraColumnRepair ColumnRepair { get; }
    }
}
