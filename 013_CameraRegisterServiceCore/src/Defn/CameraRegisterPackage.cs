/*
 * Contract shared by client and service: message IDs, the port number, the camera and user-detail
 * interfaces, and the registration states.
 */
using Ixsalin.Core;

namespace CameraRegisterService.Core.Defn
{
    /// <summary>
    /// CameraRegisterApp is the processor ID that both sides pass to their base class; the other
    /// constants are message types sent through that processor.
    /// </summary>
    public static class CameraRegisterMessageIDs
    {
        public const int CameraRegisterApp = 1;
        public const int CamerasChanged = 100;
        public const int UserDetailsChanged = 101;
        public const int RegisterCameras = 200;
        public const int RegistrationComplete = 201;
    }

    public static class ConnectionIDs
    {
        /// <summary>
        /// Used both by the client connection and by the server socket, so both sides agree on the
        /// port.
        /// </summary>
        public const int ServicePortID = 1721;
    }

    public interface ICameraInfo
    {
        string Name { get; }
        string SerialNumber { get; }
        bool HasBeenRegistered { get; }
    }

    public interface ICameraInfoList
    {
        void SetRegistered(ICameraInfo camera);
        IArray<ICameraInfo> Cameras { get; }
    }

    /// <summary>
    /// The client sets Registering when it sends a request; the service reports only Success or
    /// Failed.
    /// </summary>
    public enum RegistrationState
    {
        Idle,
        Registering,
        Success,
        Failed,
    }

    public interface IUserDetails : ISimpleUpdatable
    {
        /// <summary>
        /// Consent flag: the service uploads nothing while this is false.
        /// </summary>
        bool RegisterCameras { get; }
        string FirstName { get; }
        string LastName { get; }
        string Email { get; }
        bool SignUpForEmail { get; }
    }

    public interface IUserDetailsEditor : IUserDetails, ISimpleUpdatable
    {
        void SetDetails(string firstName, string lastName, string email, bool signUpForEmail);
    }
}
