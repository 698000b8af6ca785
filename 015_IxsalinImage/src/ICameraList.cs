/*
 * Lists the available cameras, with fixed None and demo entries and a change event. The manager
 * adds creating and removing cameras by serial number and setting a camera's colour mode.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Core.DORVILIA;

namespace Ixsalin.Image
{
    public interface ICameraList
    {
        IAvailableCamera None { get; }
        IAvailableCamera DemoCam { get; }

        IArray<IAvailableCamera> AvailableCameras { get; }
        event SimpleHandler AvailableCamerasChanged;
    }

    public interface ICameraListManager : ICameraList
    {
        /// <summary>
        /// Re-declares DemoCam with an editable type, hiding ICameraList.DemoCam.
        /// </summary>
        IDemoCamEditor DemoCam { get; }

        IControllableCamera CreateCamera(String serialNumber);
        IRealCamera CreateRealCamera(String serialNumber);
        bool RemoveCamera(String serialNumber);
        void SetColourMode(String serialNumber, CameraColourMode mode);
    }
}
