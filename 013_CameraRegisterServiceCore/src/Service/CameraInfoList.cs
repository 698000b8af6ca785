/*
 * Persisted list of detected cameras, identified by the pair of name and serial number. AddCamera
 * ignores a pair it already holds, and SetRegistered marks a matching entry. Both raise the
 * array's update, which the service app listens to in order to start a registration pass. The
 * extension method supplies the equality check used for lookups.
 */
using System;
using System.Linq;
using Ixsalin.Core;
using CameraRegisterService.Core.Defn;


namespace CameraRegisterService.Core.Service
{
    public class CameraInfoList : BaseSimpleUpdatable, ICameraInfoList
    {
        private PublicArray<ICameraInfo, CameraInfo> cameras;

        public CameraInfoList(string saveFile)
        {
            this.cameras = new PublicArray<ICameraInfo, CameraInfo>();
            // Ties the array to the given save file under the list name "CameraInfoList".
            this.SaveListOnUpdate("CameraInfoList", this.cameras, saveFile);
        }

        /// <summary>
        /// Adding ("Cam", "123") twice stores one entry; the second call returns before
        /// FireUpdated, so listeners are not triggered again.
        /// </summary>
        public void AddCamera(string name, string serialNumber)
        {
            if (this.Contains(name, serialNumber)) { return; }
            this.cameras.Add(new CameraInfo(name, serialNumber));
            this.cameras.FireUpdated();
        }

        /// <summary>
        /// Linear scan with ordinal, case-sensitive string comparison on both fields.
        /// </summary>
        public bool Contains(string name, string serialNumber)
        {
            foreach (var item in this.cameras)
            {
                if (item.Name != name) { continue; }
                if (item.SerialNumber != serialNumber) { continue; }
                return true;
            }
            return false;
        }

        public void SetRegistered(ICameraInfo camera)
        {
            // Searches the concrete CameraInfo items because the public interface cannot set the
            // flag. A camera that is not in the list leaves everything unchanged and fires no
            // update.
            CameraInfo cam = this.cameras.SimpleArray.FirstOrDefault(c => camera.IsTheSameAs(c));
            if (cam == null) { return; }
            cam.SetRegistered();
            this.cameras.FireUpdated();
        }

        public IArray<ICameraInfo> Cameras { get { return this.cameras; } }
    }

}

namespace CameraRegisterService.Core.Defn
{
    public static class ICameraInfoExtender
    {
        /// <summary>
        /// Returns false for a null toCompare, but a null camera throws on its Name access.
        /// </summary>
        public static bool IsTheSameAs(this ICameraInfo camera, ICameraInfo toCompare)
        {
            if (toCompare == null) { return false; }
            if (camera.Name != toCompare.Name) { return false; }
            if (camera.SerialNumber != toCompare.SerialNumber) { return false; }
            return true;
        }
    }

}
