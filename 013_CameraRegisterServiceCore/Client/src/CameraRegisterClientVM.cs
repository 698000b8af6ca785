/*
 * The window's view of the registration client: the user details (changes sent by the service reach
 * the view), the register and finish commands, and the registration state and error.
 */
using System.Windows.Input;
using CameraRegisterService.Core.Client;
using Ixsalin.Core;

namespace CameraRegisterClient
{
    public class CameraRegisterClientVM : VMBase
    {
        private ICameraRegisterClientApp app;

        public CameraRegisterClientVM(ICameraRegisterClientApp app)
        {
            this.app = app;
            AddFireChange(app.FirstName, "FirstName");
            AddFireChange(app.LastName, "LastName");
            AddFireChange(app.Email, "Email");
            AddFireChange(app.SignUpForEmail, "SignUpForEmail");
            AddFireChange(app.RegState, "RegState");
            AddFireChange(app.RegError, "RegError");
            RegisterCameras = CreateCommand(app.RegisterCameras);
            Finish = CreateCommand(app.Finish);
        }

        public string FirstName { get { return app.FirstName.Value; } set { app.FirstName.Value = value; } }
        public string LastName { get { return app.LastName.Value; } set { app.LastName.Value = value; } }
        public string Email { get { return app.Email.Value; } set { app.Email.Value = value; } }
        public bool SignUpForEmail { get { return app.SignUpForEmail.Value; } set { app.SignUpForEmail.Value = value; } }
        public string RegState { get { return app.RegState.ToString(); } }
        public string RegError { get { return app.RegError.Value; } }
        public ICommand RegisterCameras { get; private set; }
        public ICommand Finish { get; private set; }
    }
}
