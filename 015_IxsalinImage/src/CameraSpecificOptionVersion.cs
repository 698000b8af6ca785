/*
 * Reads a three-part version, made up of major, minor and patch numbers, from a camera-specific
 * option of an Artemis camera handle. The option is read-only here: there is no listener and
 * nothing is written back. SetHandle clears all three parts when the option is missing or the read
 * fails, and otherwise stores the three returned numbers. HasOption is updated only after the
 * parts have been set.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionVersion : BaseListener, ICameraSpecificOptionVersion
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private SmartHandler<int> major;
        private SmartHandler<int> minor;
        private SmartHandler<int> patch;

        public CameraSpecificOptionVersion(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.major = new SmartHandler<int>(0);
            this.minor = new SmartHandler<int>(0);
            this.patch = new SmartHandler<int>(0);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            // The result is held in a local and assigned to hasOption at the end, so anything
            // reacting to HasOption finds Major, Minor and Patch already updated.
            var hasCameraSpecificOption = this.artemisDLL.HasCameraSpecificOption(handle, this.id);
            if (!hasCameraSpecificOption)
            {
                this.major.ClearValue();
                this.minor.ClearValue();
                this.patch.ClearValue();
            }
            else
            {
                ushort maj;
                ushort min;
                ushort pa;
                // This is the same five-output overload that other options use for min, max and
                // current; here the three outputs are taken as major, minor and patch.
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out maj, out min, out pa) == ArtemisError.OK)
                {
                    this.major.Value = maj;
                    this.minor.Value = min;
                    this.patch.Value = pa;
                }
                else
                {
                    // A failed read clears the parts even though the option exists, so HasOption
                    // can be true while the parts hold no value.
                    this.major.ClearValue();
                    this.minor.ClearValue();
                    this.patch.ClearValue();
                }
            }

            this.hasOption.Value = hasCameraSpecificOption;
        }


        #region ICameraSpecificOptionVersion

        public ISmartHandler<bool> HasOption 
        {
            get { return this.hasOption; }
        }

        public ISmartHandler<int> Major 
        {
            get { return this.major; }
        }

        public ISmartHandler<int> Minor 
        {
            get { return this.minor; }
        }

        public ISmartHandler<int> Patch 
        {
            get { return this.patch; }
        }

        #endregion ICameraSpecificOptionVersion
    }
}
