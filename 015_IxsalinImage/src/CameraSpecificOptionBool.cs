/*
 * Links a boolean camera-specific option to a bool handler, using IArtemisDLL's bool read and
 * write overloads with no conversion step. SetHandle reads the option from the camera, and changes
 * to Value are written back through SendValue. The Empty variant reports the option as absent. The
 * Holder variant forwards to whichever option it was last given.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    /// <summary>
    /// Option specific for this camera
    /// </summary>
    public class CameraSpecificOptionBool : BaseListener, ICameraSpecificOptionBool
    {
        /// <summary>
        /// Camera handle
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Option Id
        /// </summary>
        private UInt16 id;

        /// <summary>
        /// DLL
        /// </summary>
        private IArtemisDLL artemisDLL;

        /// <summary>
        /// Has option?
        /// </summary>
        private SmartHandler<bool> hasOption;

        /// <summary>
        /// Setting the value
        /// </summary>
        bool isUpdating;

        /// <summary>
        /// Initializes a new instance of the CameraSpecificOptionBool.
        /// </summary>
        /// <param name="id">Option id</param>
        /// <param name="artemisDLL">DLL</param>
        public CameraSpecificOptionBool(UInt16 id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            handle = IntPtr.Zero;

            hasOption = new SmartHandler<bool>(false);
            Value = new SmartHandler<bool>(false);

            // Any change to Value runs SendValue; isUpdating stops values loaded in SetHandle from
            // being echoed to the camera.
            base.AddListen(Value, SendValue);
        }

        /// <summary>
        /// Set the camera handle to use
        /// </summary>
        /// <param name="handle">Camera handle</param>
        public void SetHandle(IntPtr handle)
        {
            // Call after connecting; while handle is zero, changes to Value are not sent.
            this.handle = handle;
            hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, id);
            isUpdating = true;
            if (!hasOption.Value)
            {
                // A camera without the option forces Value to false.
                this.Value.Value = false;
            }
            else
            {
                bool value;
                // A failed read keeps the earlier Value.
                if (artemisDLL.CameraSpecificOptionGet(handle, id, out value) == ArtemisError.OK)
                {
                    this.Value.Value = value;
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// Send the current options
        /// </summary>
        private void SendValue()
        {
            // Returns early before a handle is known and during SetHandle's own writes.
            if (handle == IntPtr.Zero || isUpdating)
            {
                return;
            }
            artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
        }

        #region ICameraSpecificOptionBool Members

        /// <summary>
        /// Has the option 
        /// </summary>
        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISetableSmartHandler<bool> Value { get; private set; }
        #endregion
    }

    /// <summary>
    /// HasOption is always false and Value is an unconnected handler starting at false.
    /// </summary>
    public class CameraSpecificOptionBoolEmpty : ICameraSpecificOptionBool
    {
        public CameraSpecificOptionBoolEmpty()
        {
            Value = new SmartHandler<bool>(false);
        }

        #region ICameraSpecificOptionBool Members

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<bool> Value { get;set;}

        #endregion
    }

    /// <summary>
    /// Forwards both members to the option last passed to Set; the holders stay the same objects
    /// across swaps.
    /// </summary>
    public class CameraSpecificOptionBoolHolder : ICameraSpecificOptionBool
    {
        private SmartHandlerHolder<bool> hasOption;

        private SmartSettableHandlerHolder<bool> value;

        public CameraSpecificOptionBoolHolder()
        {
            hasOption = new SmartHandlerHolder<bool>();
            // The value holder reads false before any option is set.
            value = new SmartSettableHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionBool option)
        {
            // null, which Clear also passes, detaches both holders.
            if (option == null)
            {
                this.hasOption.Clear();
                this.value.Clear();
            }
            else
            {
                this.hasOption.SetHandler(option.HasOption);
                this.value.SetHandler(option.Value);
            }
        }

        #region ICameraSpecificOptionBool Members

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISetableSmartHandler<bool> Value
        {
            get { return this.value; }
        }

        #endregion
    }
}
