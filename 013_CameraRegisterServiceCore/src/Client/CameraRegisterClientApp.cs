/*
 * Client side of the camera registration service. It opens a connection to the service on the
 * local machine and mirrors the service's user details and registration result into observable
 * handlers that a UI can bind to. CameraRegisterClientApp is a thin front: its properties and its
 * DetailsUpdated event pass straight through to the message handler. The handler applies incoming
 * UserDetailsChanged and RegistrationComplete messages to its handlers. It re-checks whether
 * registration may run each time a name or email changes, and sends a RegisterCameras message with
 * the entered fields when the action is invoked.
 */
using System;
using Ixsalin.Core;
using CameraRegisterService.Core.Defn;

namespace CameraRegisterService.Core.Client
{
    /// <summary>
    /// Front object for the client; the event accessors and every property below forward to the
    /// message handler built in the constructor.
    /// </summary>
    public class CameraRegisterClientApp : ICameraRegisterClientApp
    {
        private Action shutdown;
        private ClientAppConnection appConnection;
        private CameraRegisterClientAppMessageHandler messageHandler;

        /// <summary>
        /// The connection targets "localhost" on the shared service port, and the message handler
        /// is bound to that connection's socket. The shutdown delegate is only stored here and runs
        /// when Finish is called.
        /// </summary>
        public CameraRegisterClientApp(ITimingHelper timing, Action shutdown)
        {
            this.shutdown = shutdown;
            appConnection = new ClientAppConnection(timing, "localhost", ConnectionIDs.ServicePortID);
            messageHandler = new CameraRegisterClientAppMessageHandler(appConnection.Socket);
        }

        /// <summary>
        /// Only invokes the delegate given to the constructor; nothing here closes the connection
        /// or the handler.
        /// </summary>
        public void Finish()
        {
            this.shutdown();
        }


        /// <summary>
        /// Custom accessors attach subscribers directly to the handler's event, so they are called
        /// when a UserDetailsChanged message arrives.
        /// </summary>
        public event SimpleHandler DetailsUpdated
        {
            add { this.messageHandler.DetailsUpdated += value; }
            remove { this.messageHandler.DetailsUpdated -= value; }
        }
        public bool HasRegisteredCameras { get { return this.messageHandler.HasRegisteredCameras; } }
        public ISetableSmartHandler<string> FirstName { get { return this.messageHandler.FirstName; } }
        public ISetableSmartHandler<string> LastName { get { return this.messageHandler.LastName; } }
        public ISetableSmartHandler<string> Email { get { return this.messageHandler.Email; } }
        public ISetableSmartHandler<bool> SignUpForEmail { get { return this.messageHandler.SignUpForEmail; } }
        public ISmartHandler<bool> IsConnected { get { return this.messageHandler.IsConnected; } }
        public ISmartAction RegisterCameras { get { return this.messageHandler.RegisterCameras; } }
        public SmartHandler<RegistrationState> RegState { get { return this.messageHandler.RegState; } }
        public SmartHandler<string> RegError { get { return this.messageHandler.RegError; } }

    }


    /// <summary>
    /// Turns service messages into handler values and sends the user's registration request back;
    /// the processor ID passed to the base matches the one the server side uses.
    /// </summary>
    public class CameraRegisterClientAppMessageHandler : IxsalinMessageProcessorTopClassBase
    {
        private SmartHandler<bool> hasRegisteredCameras;
        private SmartHandler<string> firstName;
        private SmartHandler<string> lastName;
        private SmartHandler<string> email;
        private SmartHandler<bool> signUpForEmail;

        /// <summary>
        /// Guards registerCameras: the action can run only while this is true, and it stays false
        /// until AssertCanRegister accepts the three text fields.
        /// </summary>
        private SmartHandler<bool> canRegisterCameras;
        private SmartAction registerCameras;
        private SmartHandler<RegistrationState> regState;
        private SmartHandler<string> regError;

        public CameraRegisterClientAppMessageHandler(IIxsalinSocket socket)
            : base(CameraRegisterMessageIDs.CameraRegisterApp, socket)
        {
            this.hasRegisteredCameras = new SmartHandler<bool>(false);
            this.firstName = new SmartHandler<string>();
            this.lastName = new SmartHandler<string>();
            this.email = new SmartHandler<string>();
            this.signUpForEmail = new SmartHandler<bool>(false);

            this.canRegisterCameras = new SmartHandler<bool>(false);
            this.registerCameras = new SmartAction(this.DoRegisterCameras, this.canRegisterCameras);
            this.regState = new SmartHandler<RegistrationState>(RegistrationState.Idle);
            this.regError = new SmartHandler<string>(string.Empty);

            // Only the two names and the email are watched, so changing SignUpForEmail never
            // changes whether registration is allowed.
            this.AddListen(this.firstName, AssertCanRegister);
            this.AddListen(this.lastName, AssertCanRegister);
            this.AddListen(this.email, AssertCanRegister);

            // Handler order must match the server's UserDetailsChanged arguments: registered flag,
            // first name, last name, email, sign-up flag.
            this.AddUpdateMethod(CameraRegisterMessageIDs.UserDetailsChanged,
                this.hasRegisteredCameras, this.firstName, this.lastName, this.email, this.signUpForEmail);
            // Matches the server's RegistrationComplete message, which carries the state followed
            // by the error text.
            this.AddUpdateMethod(CameraRegisterMessageIDs.RegistrationComplete,
                this.regState, this.regError);

            // A second registration on the same message ID raises DetailsUpdated when new details
            // arrive.
            this.AddSimpleMethod(CameraRegisterMessageIDs.UserDetailsChanged,
                () => { Tools.FireHandler(DetailsUpdated); });
        }


        /// <summary>
        /// Enables registration only when both names are non-empty and Tools.IsValidEmail accepts
        /// the email. For example, first "Ann", last "" and a valid email leaves it false because
        /// the last-name check returns first.
        /// </summary>
        private void AssertCanRegister()
        {
            if (string.IsNullOrEmpty((string)this.firstName))
            {
                this.canRegisterCameras.Value = false;
                return;
            }

            if (string.IsNullOrEmpty((string)this.lastName))
            {
                this.canRegisterCameras.Value = false;
                return;
            }

            if (Tools.IsValidEmail((string)this.email) == false)
            {
                this.canRegisterCameras.Value = false;
                return;
            }
            this.canRegisterCameras.Value = true;
        }

        /// <summary>
        /// Sets Registering and clears any earlier error before sending, so the UI stops showing an
        /// old failure while it waits for the service's RegistrationComplete reply. The four values
        /// go in the order the server's handler takes them: first name, last name, email, sign-up
        /// flag.
        /// </summary>
        private void DoRegisterCameras()
        {
            this.regState.Value = RegistrationState.Registering;
            this.regError.Value = string.Empty;
            SendMessage(CameraRegisterMessageIDs.RegisterCameras, this.firstName.Value, this.lastName.Value, this.email.Value, this.signUpForEmail.Value);
        }


        public event SimpleHandler DetailsUpdated;
        public bool HasRegisteredCameras { get { return this.hasRegisteredCameras.Value; } }
        public ISetableSmartHandler<string> FirstName { get { return this.firstName; } }
        public ISetableSmartHandler<string> LastName { get { return this.lastName; } }
        public ISetableSmartHandler<string> Email { get { return this.email; } }
        public ISetableSmartHandler<bool> SignUpForEmail { get { return this.signUpForEmail; } }
        public ISmartAction RegisterCameras { get { return this.registerCameras; } }
        public SmartHandler<RegistrationState> RegState { get { return this.regState; } }
        public SmartHandler<string> RegError { get { return this.regError; } }

    }


    public interface ICameraRegisterClientApp
    {
        ISmartHandler<bool> IsConnected { get; }

        ISetableSmartHandler<string> FirstName { get; }
        ISetableSmartHandler<string> LastName { get; }
        ISetableSmartHandler<string> Email { get; }
        ISetableSmartHandler<bool> SignUpForEmail { get; }
        ISmartAction RegisterCameras { get; }

        SmartHandler<RegistrationState> RegState { get; }
        SmartHandler<string> RegError { get; }

        void Finish();
    }
}
