using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Steps through the files the demo camera replays.
    /// </summary>
    public interface IReplayControl : ISimpleUpdatable
    {
        event EventHandler GoneBackwards;
        event EventHandler ManualFileChange;

        ISmartAction GoToStart { get; }
        ISmartAction GoBack { get; }
        ISmartAction GoForward { get; }

        int NmrFiles { get; }
        int CurrentFile { get; }
        bool IsAtEnd { get; }
        IIxsalinDirectory ReplayDir { get; }
        ISmartHandler<bool> CanChangeImage { get; }

        void SetCurrentFile(int currentFile);
    }
}
