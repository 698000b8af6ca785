/*
 * Server side for one client connection. The factory creates a CameraRegisterAppServer for each
 * socket it is given, and all of them share one app. Each one forwards the app's detail updates
 * and registration results to its client as messages. An incoming RegisterCameras message stores
 * the details and then starts registration. The current details are pushed once on construction so
 * a new client starts in sync, and DoShutdown removes the subscriptions.
 */
using Ixsalin.Core;
using CameraRegisterService.Core.Defn;


namespace CameraRegisterService.Core.Service
{
    public class CameraRegisterAppServerFactory : IServerClientAppFactory
    {
        private ICameraRegisterAppEditor app;

        public CameraRegisterAppServerFactory(ICameraRegisterAppEditor app)
        {
            this.app = app;
        }
        public IServerClientApp Create(IIxsalinSocket socket)
        {
            return new CameraRegisterAppServer(this.app, socket);
        }
    }

    public class CameraRegisterAppServer : IxsalinMessageProcessorTopClassBase, IServerClientApp
    {
        private ICameraRegisterAppEditor app;

        public CameraRegisterAppServer(ICameraRegisterAppEditor app, IIxsalinSocket socket)
            : base(CameraRegisterMessageIDs.CameraRegisterApp, socket)
        {
            this.app = app;
            app.UserDetails.Updated += this.OnUserDetailsUpdated;
            app.RegistrationComplete.Updated += this.OnRegistrationComplete;
            // Type arguments and order must match the client's message: three strings followed by
            // the sign-up flag.
            this.AddSimpleMethod<string, string, string, bool>(CameraRegisterMessageIDs.RegisterCameras,
                this.OnRegisterCameras);
            OnUserDetailsUpdated();
        }


        protected override void DoShutdown()
        {
            app.UserDetails.Updated -= this.OnUserDetailsUpdated;
            app.RegistrationComplete.Updated -= this.OnRegistrationComplete;
        }

        /// <summary>
        /// Details are stored before SetRegisterCameras so the upload it starts uses the new
        /// values.
        /// </summary>
        private void OnRegisterCameras(string firstName, string lastName, string email, bool signUpForEmails)
        {
            this.app.SetUserDetails(firstName, lastName, email, signUpForEmails);
            this.app.SetRegisterCameras();
        }

        private void OnUserDetailsUpdated()
        {
            var details = app.UserDetails;
            // Argument order must match the client's handler list for UserDetailsChanged.
            SendMessage(CameraRegisterMessageIDs.UserDetailsChanged,
                details.RegisterCameras,
                details.FirstName,
                details.LastName,
                details.Email,
                details.SignUpForEmail);
        }

        private void OnRegistrationComplete(RegistrationState state, string error)
        {
            SendMessage(CameraRegisterMessageIDs.RegistrationComplete, state, error);
        }
    }
}
