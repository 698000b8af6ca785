/*
 * Power supply readings, current and name, with start and stop calls for the thread that gets the
 * current.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPsu
    {
        ISmartHandler<decimal> Current{get;}

        ISmartHandler<String> PsuName{get;}

        void StartGetCurrentThread();

        void StopGetCurrentThread();
    }
}
