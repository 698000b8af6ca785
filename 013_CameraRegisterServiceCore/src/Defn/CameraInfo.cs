/*
 * Mutable camera record holding a name, a serial number and a registered flag; the parameterless
 * constructor keeps both strings non-null, and SetRegistered only ever sets the flag to true.
 */
using CameraRegisterService.Core.Service;

namespace CameraRegisterService.Core.Defn
{
    public class CameraInfo : ICameraInfo
    {
        public CameraInfo()
        {
            this.Name = string.Empty;
            this.SerialNumber = string.Empty;
            this.HasBeenRegistered = false;
        }
        public CameraInfo(string name, string serialNumber)
        {
            this.Name = name;
            this.SerialNumber = serialNumber;
            this.HasBeenRegistered = false;
        }

        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public bool HasBeenRegistered { get; set; }

        public void SetRegistered()
        {
            this.HasBeenRegistered = true;
        }
    }

}
