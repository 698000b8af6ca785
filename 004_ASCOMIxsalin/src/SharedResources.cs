using System;
using System.Collections.Concurrent;

namespace ASCOM.Ixsalin
{
    /// <summary>
    /// What the camera drivers served by one process share: the cameras connected, by USB serial.
    /// </summary>
    public static class SharedResources
    {
        public class ConnectedCamera
        {
            public IntPtr Handle;
            public int CameraId;
            public int Connections;

            /// <summary>A camera with the one connection that opened it.</summary>
            public ConnectedCamera(IntPtr handle, int cameraId)
            {
                Handle = handle;
                CameraId = cameraId;
                Connections = 1;
            }
        }

        public static readonly ConcurrentDictionary<string, ConnectedCamera> ConnectedCameras = new ConcurrentDictionary<string, ConnectedCamera>();
    }
}
