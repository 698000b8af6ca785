/*
 * A read-only view of the app for listeners, and an editor interface that adds the two operations
 * the server calls on a client's request.
 */
using CameraRegisterService.Core.Defn;
using Ixsalin.Core;

namespace CameraRegisterService.Core.Service
{
    public interface ICameraRegisterApp
    {
        IUserDetails UserDetails { get; }
        ICameraInfoList Cameras { get; }
        ISmartFunction<RegistrationState, string> RegistrationComplete { get; }
    }

    public interface ICameraRegisterAppEditor : ICameraRegisterApp
    {
        void SetUserDetails(string firstName, string lastName, string email, bool signUpForEmails);

        /// <summary>
        /// Records consent and starts an upload pass.
        /// </summary>
        void SetRegisterCameras();
    }

}
