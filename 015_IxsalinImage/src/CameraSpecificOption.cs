/*
 * Connects one camera-specific option, read from the camera as a raw ushort through IArtemisDLL,
 * to a typed value handler. SetHandle loads the option from the camera, and later changes to Value
 * are sent back. The Empty variant reports the option as absent. The Holder variant forwards to
 * whichever option Set last gave it.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    /// <summary>
    /// Option specific for this camera
    /// </summary>
    public class CameraSpecificOption<T> : BaseListener, ICameraSpecificOption<T>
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
        /// Convert the value
        /// </summary>
        private Func<ushort, T> converter;

        /// <summary>
        /// Has option?
        /// </summary>
        private SmartHandler<bool> hasOption;

        /// <summary>
        /// Setting the value
        /// </summary>
        bool isUpdating;

        /// <summary>
        /// Initializes a new instance of the CameraSpecificOption.
        /// </summary>
        /// <param name="id">Option id</param>
        /// <param name="artemisDLL">DLL</param>
        public CameraSpecificOption(UInt16 id, IArtemisDLL artemisDLL, Func<ushort, T> converter)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.converter = converter;
            handle = IntPtr.Zero;

            hasOption = new SmartHandler<bool>(false);
            Value = new SmartHandler<T>(default(T));

            // Every change to Value triggers SendValue, including changes made by SetHandle;
            // isUpdating is what keeps camera reads from being written straight back.
            base.AddListen(Value, SendValue);
        }

        /// <summary>
        /// Set the camera handle to use
        /// </summary>
        /// <param name="handle">Camera handle</param>
        public void SetHandle(IntPtr handle)
        {
            // Until this is called, handle is zero and SendValue does nothing.
            this.handle = handle;
            hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, id);
            isUpdating = true;
            if (!hasOption.Value)
            {
                // A camera without the option resets Value to default(T).
                this.Value.Value = default(T);
            }
            else
            {
                ushort value;
                // A failed read leaves Value at whatever it held before.
                if (artemisDLL.CameraSpecificOptionGet(handle, id, out value) == ArtemisError.OK)
                {
                    // converter turns the camera's raw ushort into T; the write in SendValue does
                    // not use it.
                    this.Value.Value = converter(value);
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// Send the current options
        /// </summary>
        private void SendValue()
        {
            // Skipped with no camera handle, and while SetHandle stores values just read from the
            // camera.
            if (handle == IntPtr.Zero || isUpdating)
            {
                return;
            }
            artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
        }

        /// <summary>
        /// Has the option 
        /// </summary>
        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public Ixsalin.Core.ISetableSmartHandler<T> Value { get; private set; }
    }

    /// <summary>
    /// Implementation with no camera behind it: HasOption is the shared always-false handler, and
    /// Value is a plain handler that never reaches a camera.
    /// </summary>
    public class CameraSpecificOptionEmpty<T> : ICameraSpecificOption<T>
    {
        public CameraSpecificOptionEmpty()
        {
            Value = new SmartHandler<T>(default(T));
        }

        #region ICameraSpecificOption<T> Members

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public Ixsalin.Core.ISetableSmartHandler<T> Value { get; set;}

        #endregion
    }

    /// <summary>
    /// Its two holder objects are created once; Set re-points them at another option's HasOption
    /// and Value.
    /// </summary>
    public class CameraSpecificOptionHolder<T> : ICameraSpecificOption<T>
    {
        private SmartHandlerHolder<bool> hasOption;

        private SmartSettableHandlerHolder<T> value;

        public CameraSpecificOptionHolder()
        {
            hasOption = new SmartHandlerHolder<bool>();
            value = new SmartSettableHandlerHolder<T>(default(T));
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOption<T> option)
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

        #region ICameraSpecificOption<T> Members

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISetableSmartHandler<T> Value
        {
            get { return this.value; }
        }

        #endregion
    }
}
