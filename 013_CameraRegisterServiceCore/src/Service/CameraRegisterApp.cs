/*
 * Core of the service. On a repeating timer it probes attached devices and adds each camera to a
 * persisted list. Once the user has consented, it uploads every unregistered camera to a
 * registration web endpoint together with the user details and local location data, each field
 * encrypted with a fixed RSA public key and hex-encoded. Changes to the camera list and explicit
 * consent both start an upload pass. The outcome of each pass is published through
 * RegistrationComplete.
 */
using System;
using Ixsalin.Core;
using System.Net;
using CameraRegisterService.Core.Defn;
using System.IO;
using ArtemisDLL.NET;


namespace CameraRegisterService.Core.Service
{
    using ArtemisDLL = global::Ixsalin.Core.ArtemisDLL;
    public class CameraRegisterApp : BaseTimeListener, ICameraRegisterAppEditor
    {
        /// <summary>
        /// Marker strings searched for in the response body to decide between success and failure.
        /// </summary>
        private const string SuccessText = "CameraRegister - Success";
        private const string FailedText = "CameraRegister - Failed";
        private const string CameraRegisterPublicKey =
            "<RSAKeyValue><Modulus>" +
            "yCiftMMsIUu2MDNkjideTpGisY846qId66E+IvqhvzlHVcYiZlllhNzR1PD+l7yblidh5krkchA+7H8WuYDpCLb0GAZHH1zSuv3bxdBB63l6gQfhmrd5BE4Dt1HLsjbVrQxIzxkl0bQ4/hMNC/lD6i54J+IzGrHpiAO8bZonuIk=" +
            "</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// Starts at -1, so the first Cycle scans unless the device count it reads is also -1.
        /// </summary>
        private int refreshCount;
        private UserDetails userDetails;
        private CameraInfoList cameras;
        private SmartFunction<RegistrationState, string> registrationComplete;
        private IxsalinRSAEncoder encoder;
        /// <summary>
        /// Set while a camera is being marked registered; that update re-enters DoRegisterCameras
        /// through the list listener, and this flag makes the nested call return at once.
        /// </summary>
        private bool isRegistering;

        public CameraRegisterApp(ITimingHelper timing)
            : base(timing)
        {
            var dir = Tools.GetDataDir("CameraRegister", true);
            this.encoder = new IxsalinRSAEncoder(CameraRegisterPublicKey);
            this.userDetails = this.AddChild(new UserDetails(Path.Combine(dir, "UserDetails.txt")));
            this.cameras = this.AddChild(new CameraInfoList(Path.Combine(dir, "Cameras.txt")));
            this.refreshCount = -1;
            this.registrationComplete = new SmartFunction<RegistrationState, string>();
            // Any change to the camera list, whether a new camera or a changed flag, starts a
            // registration attempt.
            this.AddListen(cameras.Cameras, this.DoRegisterCameras);
            this.AddRepeat(this.Cycle, "CameraRegisterApp-Cycle", 10000);
        }

        /// <summary>
        /// Rescans only when the device count differs from the last one seen. It probes indexes 0
        /// to 15, and for each connected camera reads its serial and properties, adds (description,
        /// serial) to the list and disconnects. Cameras already listed are skipped by AddCamera.
        /// </summary>
        private void Cycle()
        {
            var count = ArtemisDLL.Direct.RefreshDevicesCount();
            if (this.refreshCount == count) { return; }
            this.refreshCount = count;

            for (int i = 0; i < 16; i++)
            {
                if (ArtemisDLL.Direct.DevicePresent(i) == false) { continue; }
                if (ArtemisDLL.Direct.DeviceIsCamera(i) == false) { continue; }
                var handle = ArtemisDLL.Direct.Connect(i);
                // A failed connect yields no handle, so there is nothing to disconnect.
                if (handle == IntPtr.Zero) { continue; }

                int cameraID, cameraSerial;
                ArtemisPropertiesWrapper props;
                // Short-circuit: the properties are read only when the serial read succeeded, and
                // the camera is added only when both reads succeed.
                if ((ArtemisDLL.Direct.CameraSerial(handle, out cameraID, out cameraSerial) == true) &&
                ArtemisDLL.Direct.Properties(handle, out props) == true)
                {
                    this.cameras.AddCamera(props.Description, cameraSerial.ToString());
                }

                // Runs whether or not the reads succeeded, so each opened handle is released.
                ArtemisDLL.Direct.Disconnect(handle);
            }
        }

        /// <summary>
        /// Records consent first (which updates and persists the details), then tries the upload
        /// directly.
        /// </summary>
        public void SetRegisterCameras()
        {
            this.userDetails.SetRegisterCameras();
            DoRegisterCameras();
        }

        public void SetUserDetails(string firstName, string lastName, string email, bool signUpForEmails)
        {
            this.userDetails.SetDetails(firstName, lastName, email, signUpForEmails);
        }

        /// <summary>
        /// Returns early while already marking or without consent. A location lookup WebException
        /// reports Failed, and a null location returns without reporting anything. Each camera not
        /// yet registered is sent in its own GET request. A success marker marks that camera and
        /// moves on. Any other response, or a request error, reports Failed and skips the remaining
        /// cameras. If the loop ends, Success is reported with an empty message, even when no
        /// camera needed registering.
        /// </summary>
        private void DoRegisterCameras()
        {
            if (this.isRegistering || userDetails.RegisterCameras == false) { return; }
            using (WebClient webClient = new WebClient())
            {
            ILocationInfo local;
            try { local = LocationInfo.GetLocal(); }
            catch (WebException ex) { this.registrationComplete.FireUpdated(RegistrationState.Failed, ex.Message); return; }
            if (local == null) { return; }
            foreach (var camera in cameras.Cameras)
            {
                if (camera.HasBeenRegistered) { continue; }
                // Each value is encrypted on its own and passed through EncodeHex before going
                // into the query string. The date is the local time in the current culture's
                // default format.
                string query = string.Format("FirstName={0}&LastName={1}&Email={2}&CameraName={3}&CameraSerial={4}&IP={5}&CountryName={6}&Region={7}&City={8}&Latitude={9}&Longitude={10}&SignUp={11}&Date={12}",
                    this.encoder.EncodeHex(this.userDetails.FirstName),
                    this.encoder.EncodeHex(this.userDetails.LastName),
                    this.encoder.EncodeHex(this.userDetails.Email),
                    this.encoder.EncodeHex(camera.Name),
                    this.encoder.EncodeHex(camera.SerialNumber),
                    this.encoder.EncodeHex(local.IP),
                    this.encoder.EncodeHex(local.CountryName),
                    this.encoder.EncodeHex(local.Region),
                    this.encoder.EncodeHex(local.City),
                    this.encoder.EncodeHex(local.Latitude),
                    this.encoder.EncodeHex(local.Longitude),
                    this.encoder.EncodeHex(this.userDetails.SignUpForEmail.ToString()),
                    this.encoder.EncodeHex(DateTime.Now.ToString()));
                // The base address comes from the IXSALIN_REGISTER_SERVER environment variable,
                // with a built-in default when it is unset.
                string address = (Environment.GetEnvironmentVariable("IXSALIN_REGISTER_SERVER") ?? "http://registration.example") + "/CameraRegister/index.php?" + query;
                string data;
                try { data = webClient.DownloadString(address); }
                catch (WebException ex) { this.registrationComplete.FireUpdated(RegistrationState.Failed, ex.Message); return; }
                System.Console.WriteLine(data);
                var index = data.IndexOf(SuccessText);
                if (index >= 0)
                {
                    this.isRegistering = true;
                    try { this.cameras.SetRegistered(camera); }
                    finally { this.isRegistering = false; }
                    continue;
                }
                // The failure text starts after the failed marker, or at the start of the body
                // when there is no marker.
                index = data.IndexOf(FailedText);
                if (index < 0)
                {
                    index = 0;
                }
                else
                {
                    index += FailedText.Length;
                }
                data = data.Substring(index);
                var splitIndex = data.IndexOf('\t');
                // Cuts at the first tab only when it is not the first character. For example, "
                // Bad email\tx" becomes " Bad email", and Trim then yields "Bad email".
                if (splitIndex > 0)
                {
                    data = data.Substring(0, splitIndex);
                }
                this.registrationComplete.FireUpdated(RegistrationState.Failed, data.Trim());
                return;
            }
            this.registrationComplete.FireUpdated(RegistrationState.Success, string.Empty);
            }
        }


        public IUserDetails UserDetails { get { return this.userDetails; } }
        public ICameraInfoList Cameras { get { return this.cameras; } }
        public ISmartFunction<RegistrationState, string> RegistrationComplete { get { return this.registrationComplete; } }
    }


}
