/*
 * Contract for local recording: start and stop calls, an observable Idle/Recording status, a
 * settable file name, and the folder it records into.
 */
using Ixsalin.Core;

namespace Ixsalin.Broadcasting
{
    public interface ILocalBroadcaster
    {
        void StartRecording();

        void StopRecording();

        ISmartHandler<LocalBroadcastStatus> Status
        {
            get;
        }

        ISetableSmartHandler<string> FileName
        {
            get; 
        }

        IIxsalinDirectory Folder
        {
            get;
        }
    }

    public enum LocalBroadcastStatus
    {
        Idle,
        Recording
    }
}
