/*
 * Wraps one camera-specific option of an Artemis camera handle as an observable ushort choice
 * paired with a list of string labels. SetHandle asks the DLL whether the option exists, then
 * reads its min, max and current value and installs a new options handler built from the current
 * value and the labels. SendValue is registered as the listener on that value and writes user
 * changes back to the camera. The isUpdating flag suppresses that write while SetHandle itself
 * changes the value. RefreshValue re-reads only the current value and reuses the labels stored by
 * the last SetHandle.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionSettableUShortRange : BaseListener, ICameraSpecificOptionSettableUShort
    {
        private IntPtr handle;
        private ushort id;
        private IArtemisDLL artemisDLL;
        private SmartHandler<bool> hasOption;
        private SmartHandlerOptionsHolder<ushort> value;
        private SimpleArray<string> options;
        /// <summary>
        /// True only while SetHandle replaces the value, so SendValue ignores changes that came
        /// from the camera rather than from a caller.
        /// </summary>
        private bool isUpdating;

        public CameraSpecificOptionSettableUShortRange(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;
            this.hasOption = new SmartHandler<bool>(false);
            this.value = new SmartHandlerOptionsHolder<ushort>(0);

            this.AddListen(this.value, SendValue);
        }

        public void SetHandle(IntPtr handle, SimpleArray<string> options)
        {
            this.handle = handle;
            this.hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, this.id);

            this.isUpdating = true;
            if (!this.hasOption.Value)
            {
                this.value.Clear();
            }
            else
            {
                this.options = options;
                ushort min;
                ushort max;
                ushort current;
                // If the read fails, the value keeps whatever handler it had before, and the
                // labels are still replaced.
                if (this.artemisDLL.CameraSpecificOptionGet(handle, this.id, out min, out max, out current) == ArtemisError.OK)
                {
                    // The labels are expected to cover indices 0..max, so a max of 3 needs 4
                    // strings. A mismatch is only reported through DebugReporter, and the handler
                    // is installed anyway.
                    if (options.Count - 1 != max)
                    {
                        DebugReporter.WriteMessage(string.Format("CSO ID {0}: The number of string options does not match the number of options", this.id));
                    }

                    this.value.SetHandler(new SmartHandlerOptions<ushort>(current, options));
                }
            }
            this.isUpdating = false;
        }

        private void SendValue()
        {
            // With no handle there is no camera to write to, and during SetHandle the value has
            // just been read from the camera.
            if (this.handle == IntPtr.Zero || this.isUpdating)
            {
                return;
            }
            this.artemisDLL.CameraSpecificOptionSet(this.handle, this.id, this.Value.Value);
        }

        public void RefreshValue()
        {
            if (!this.hasOption.Value)
            {
                return;
            }

            ushort current;
            // This overload returns only the current value; min and max are not re-read, so the
            // labels from the last SetHandle stay in use.
            if (this.artemisDLL.CameraSpecificOptionGet(this.handle, this.id, out current) == ArtemisError.OK)
            {
                this.value.SetHandler(new SmartHandlerOptions<ushort>(current, this.options));
            }
        }


        #region ICameraSpecificOptionSettableUShort

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISmartHandlerOptions<ushort> Value
        {
            get { return this.value; }
        }

        #endregion ICameraSpecificOptionSettableUShort
    }
}
