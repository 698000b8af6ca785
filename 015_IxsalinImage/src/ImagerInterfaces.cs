using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{   
    #region IMultiCameraApp

    /// <summary>
    /// Defines a multi camera application support object.
    /// </summary>
    public interface IMultiCameraApp : IStandardApp
    {
        /// <summary>
        /// Gets the API version of the dll.
        /// </summary>
        ISmartHandler<int> APIVersion { get; }
        /// <summary>
        /// Gets the DLL version.
        /// </summary>
        ISmartHandler<int> DLLVersion { get; }
        /// <summary>
        /// Gets an array of cameras.
        /// </summary>
        IArray<ICamera2> Cameras { get; }
    }

    #endregion

    #region IMultiCameraConnection

    /// <summary>
    /// Defines a multi-camera connection object.
    /// </summary>
    public interface IMultiCameraConnection
    {
        /// <summary>
        /// Gets the API version of the dll.
        /// </summary>
        ISmartHandler<int> APIVersion { get; }
        /// <summary>
        /// Gets the DLL version.
        /// </summary>
        ISmartHandler<int> DLLVersion { get; }
    }

    #endregion

    #region IMultiCameraConnectionFactory

    /// <summary>
    /// Defines a multi-camera connection factory.
    /// </summary>
    public interface IMultiCameraConnectionFactory<T> where T : IManageableCameraConnection
    {
        T Create(ITimingHelper timing, IntPtr handle);
    }

    #endregion

    #region IMultiCameraConnection

    /// <summary>
    /// Defines a multi-camera connection object.
    /// </summary>
    public interface IMultiCameraConnection<T> where T : IManageableCameraConnection
    {
        /// <summary>
        /// Gets the API version of the dll.
        /// </summary>
        ISmartHandler<int> APIVersion { get; }
        /// <summary>
        /// Gets the DLL version.
        /// </summary>
        ISmartHandler<int> DLLVersion { get; }
        /// <summary>
        /// Gets an array of cameras.
        /// </summary>
        IArray<T> Cameras { get; }
    }
    #endregion
}
