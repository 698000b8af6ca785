/*
 * Persisted user details. The constructor sets empty defaults and registers the object with
 * SaveOnUpdate for the given file. Each mutating method ends with FireUpdated, which is also the
 * event the server forwards to clients. Assigning the public setters directly raises no update.
 */
using Ixsalin.Core;


namespace CameraRegisterService.Core.Defn
{
    public class UserDetails : BaseSimpleUpdatable, IUserDetailsEditor
    {
        public UserDetails(string saveFile)
        {
            this.RegisterCameras = false;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
            this.Email = string.Empty;
            this.SignUpForEmail = false;
            this.SaveOnUpdate(this, saveFile);
        }

        /// <summary>
        /// One-way: no method here sets the flag back to false.
        /// </summary>
        public void SetRegisterCameras()
        {
            this.RegisterCameras = true;
            this.FireUpdated();
        }

        /// <summary>
        /// All four fields are assigned before a single FireUpdated, so listeners never see a
        /// half-updated set.
        /// </summary>
        public void SetDetails(string firstName, string lastName, string email, bool signUpForEmail)
        {
            this.FirstName = firstName;
            this.LastName = lastName;
            this.Email = email;
            this.SignUpForEmail = signUpForEmail;
            this.FireUpdated();
        }

        public bool RegisterCameras { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool SignUpForEmail { get; set; }

    }
}
