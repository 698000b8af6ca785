/*
 * Pairs PSU current values with cycle control. It starts value or sequencing cycles with given
 * delays, saves to file or turns on auto-save, and exposes the sequencing state and the collected
 * current values.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITemperatureVsPsuCurrent
    {
        void SaveToFile();

        void BeginValuesCycle(bool toggleOn, int readDelay);

        void BeginSequencingCycle(int num, int delay);

        void EnableAutoSave(bool isChecked);

        ISmartHandler<int> SequencerNumber { get; }

        ISmartHandler<Boolean> IsSequencing { get; }

        SimpleArray<decimal> PsuCurrentValues { get; }
    }
}
