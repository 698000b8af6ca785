/*
 * Wraps a ushort camera-specific option whose value handler also carries a list of strings
 * supplied by the caller in SetHandle. Reads from the camera create a new SmartHandlerOptions
 * holding the value and that list and swap it into a holder. Changes reported by the holder are
 * written back to the camera. The extension, Empty and Holder classes give a nullable view, an
 * absent option and forwarding to another instance.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ICameraSpecificOptionSettableUShortExtender
    {
        public static ushort? GetNullableValue(this ICameraSpecificOptionSettableUShort option)
        {
            if (option.HasOption.Value)
            {
                return option.Value.Value;
            }
            return null;
        }
    }

    public class CameraSpecificOptionSettableUShort : BaseListener, ICameraSpecificOptionSettableUShort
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
        /// Holder whose inner handler is replaced with a new SmartHandlerOptions on each successful
        /// read; starts at 0.
        /// </summary>
        private SmartHandlerOptionsHolder<UInt16> value;

        /// <summary>
        /// List from the last SetHandle call that found the option; RefreshValue reuses it, and a
        /// call that finds no option leaves it unchanged.
        /// </summary>
        private SimpleArray<string> options;

        /// <summary>
        /// Setting the value
        /// </summary>
        bool isUpdating;

        /// <summary>
        /// Initializes a new instance of the CameraSpecificOption.
        /// </summary>
        /// <param name="id">Option id</param>
        /// <param name="artemisDLL">DLL</param>
        public CameraSpecificOptionSettableUShort(UInt16 id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.handle = IntPtr.Zero;

            hasOption = new SmartHandler<bool>(false);

            this.value = new SmartHandlerOptionsHolder<ushort>(0);

            // Changes reported by the holder run SendValue, which writes Value.Value to the
            // camera.
            base.AddListen(this.value, SendValue);
        }

        /// <summary>
        /// Set the camera handle to use
        /// </summary>
        /// <param name="handle">Camera handle</param>
        /// <param name="options"></param>
        public void SetHandle(IntPtr handle, SimpleArray<string> options)
        {
            this.handle = handle;
            hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, id);
            // isUpdating covers the clear and the swap below, so changes they report are not sent
            // back to the camera.
            isUpdating = true;
            if (!hasOption.Value)
            {
                this.value.Clear();
            }
            else
            {
                // The list is stored only when the option exists, since only then is a handler
                // built from it.
                this.options = options;
                ushort value;
                if (artemisDLL.CameraSpecificOptionGet(handle, id, out value) == ArtemisError.OK)
                {
                    // A failed read keeps the previous handler and list.
                    this.value.SetHandler(new SmartHandlerOptions<ushort>(value, options));
                }
            }
            isUpdating = false;
        }

        /// <summary>
        /// Send the current options
        /// </summary>
        private void SendValue()
        {
            // Returns early before a handle is known and during SetHandle.
            if (handle == IntPtr.Zero || isUpdating)
            {
                return;
            }
            artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
        }

        /// <summary>
        /// Re-reads the value from the camera with the stored list; does nothing when the option is
        /// absent and keeps the old handler if the read fails.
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
                this.value.SetHandler(new SmartHandlerOptions<ushort>(value, options));
            }
        }

        #region ICameraSpecificOption Members

        /// <summary>
        /// Has the option 
        /// </summary>
        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        #endregion

        #region ICameraSpecificOptionSettableUShort Members

        public ISmartHandlerOptions<ushort> Value
        {
            get { return this.value; }
        }

        #endregion
    }

    public class CameraSpecificOptionSettableUShortEmpty : ICameraSpecificOptionSettableUShort
    {
        public CameraSpecificOptionSettableUShortEmpty()
        {
            // Value 0 with an empty list, so a consumer bound to it has no choices to show.
            Value = new SmartHandlerOptions<ushort>(0, new SimpleArray<string>());
        }

        #region ICameraSpecificOptionSettableUShort Members

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandlerOptions<ushort> Value
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Forwards to the option last passed to Set; the value holder starts at 0.
    /// </summary>
    public class CameraSpecificOptionSettableUShortHolder : ICameraSpecificOptionSettableUShort
    {
        private SmartHandlerHolder<bool> hasOption;

        private SmartHandlerOptionsHolder<ushort> value;

        public CameraSpecificOptionSettableUShortHolder()
        {
            hasOption = new SmartHandlerHolder<bool>();
            value = new SmartHandlerOptionsHolder<ushort>(0);
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionSettableUShort option)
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

        #region ICameraSpecificOptionSettableUShort Members

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISmartHandlerOptions<ushort> Value
        {
            get { return this.value; }
        }

        #endregion
    }
}
