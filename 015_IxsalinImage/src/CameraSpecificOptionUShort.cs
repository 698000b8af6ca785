/*
 * Wraps a ushort camera-specific option that is exposed for reading only. SetHandle and
 * RefreshValue read the value from the camera and put a new handler holding it into a holder,
 * rather than changing a value in place. Value is typed as a plain ISmartHandler, so callers can
 * read it but cannot set it through this interface. Extension, Empty and Holder classes cover the
 * nullable view, the absent case and forwarding.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    /// <summary>
    /// Option specific for this camera
    /// </summary>
    public class CameraSpecificOptionUShort : BaseListener, ICameraSpecificOptionUShort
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
        /// Holder whose inner handler is replaced on each successful read and cleared when the
        /// camera lacks the option.
        /// </summary>
        private SmartHandlerHolder<UInt16> value;

        /// <summary>
        /// Setting the value
        /// </summary>
        bool isUpdating;

        /// <summary>
        /// Initializes a new instance of the CameraSpecificOption.
        /// </summary>
        /// <param name="id">Option id</param>
        /// <param name="artemisDLL">DLL</param>
        public CameraSpecificOptionUShort(UInt16 id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;

            hasOption = new SmartHandler<bool>(false);

            this.value = new SmartHandlerHolder<ushort>();

            // Listens on the holder exposed as Value, so SendValue runs whenever the holder
            // reports a change.
            base.AddListen(Value, SendValue);
        }

        /// <summary>
        /// Set the camera handle to use
        /// </summary>
        /// <param name="handle">Camera handle</param>
        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, id);
            // isUpdating covers the clear and the handler swap below, so any change they report is
            // not written back to the camera.
            isUpdating = true;
            if (!hasOption.Value)
            {
                this.value.Clear();
            }
            else
            {
                ushort value;
                if (artemisDLL.CameraSpecificOptionGet(handle, id, out value) == ArtemisError.OK)
                {
                    // A failed read keeps the previous handler and its value.
                    this.value.SetHandler(new SmartHandler<ushort>(value));
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// Send the current options
        /// </summary>
        private void SendValue()
        {
            if (handle == IntPtr.Zero || isUpdating)
            {
                return;
            }
            artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
        }

        /// <summary>
        /// Re-reads the value from the camera on demand; does nothing when the option is absent,
        /// and keeps the old value if the read fails.
        /// </summary>
        public void RefreshValue()
        {
            if (!hasOption.Value)
            {
                return;
            }
            ushort value;
            if (artemisDLL.CameraSpecificOptionGet(handle, id, out value) == ArtemisError.OK)
            {
                this.value.SetHandler(new SmartHandler<ushort>(value));
            }
        }

        /// <summary>
        /// Has the option 
        /// </summary>
        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        #region ICameraSpecificOptionUShort Members

        public ISmartHandler<ushort> Value
        {
            get { return this.value; }
        }

        #endregion
    }

    public static class ICameraSpecificOptionUShortExtender
    {
        /// <summary>
        /// Null when the camera lacks the option, otherwise the current value.
        /// </summary>
        public static ushort? GetNullableValue(this ICameraSpecificOptionUShort option)
        {
            if (option.HasOption.Value)
            {
                return option.Value.Value;
            }
            return null;
        }
    }

    /// <summary>
    /// HasOption is always false and Value is a fixed handler at 0.
    /// </summary>
    public class CameraSpecificOptionUShortEmpty : ICameraSpecificOptionUShort
    {
        public CameraSpecificOptionUShortEmpty()
        {
            Value = new SmartHandler<ushort>(0);
        }

        #region ICameraSpecificOptionUShort Members

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<ushort> Value { get; set; }
        #endregion
    }

    /// <summary>
    /// Forwards to the option last passed to Set; both holders start empty.
    /// </summary>
    public class CameraSpecificOptionUShortHolder : ICameraSpecificOptionUShort
    {
        private SmartHandlerHolder<bool> hasOption;

        private SmartHandlerHolder<ushort> value;

        public CameraSpecificOptionUShortHolder()
        {
            hasOption = new SmartHandlerHolder<bool>();
            value = new SmartHandlerHolder<ushort>();
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionUShort option)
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

        #region ICameraSpecificOptionUShort Members

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISmartHandler<ushort> Value
        {
            get { return this.value; }
        }

        #endregion
    }
}
