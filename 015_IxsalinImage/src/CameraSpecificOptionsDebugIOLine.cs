/*
 * Wraps a camera-specific debug option where an Address picks a line and a boolean Value reports
 * that line's state. Changing Address writes it to the camera straight away. RefreshValue reads
 * the state back into Value. The Empty class gives a shared instance with fixed empty members, and
 * the Holder forwards all three members to another instance.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraSpecificOptionsDebugIOLine : BaseListener, ICameraSpecificOptionsDebugIOLine
    {
        private SmartHandler<bool> value;

        private UInt16 id;

        private IArtemisDLL artemisDLL;

        private IntPtr handle;

        public CameraSpecificOptionsDebugIOLine(UInt16 id, IArtemisDLL artemisDLL)
        {
            this.handle = IntPtr.Zero;
            this.id = id;
            this.artemisDLL = artemisDLL;
            this.Address = SmartRangeInt.CreateLinear(0, 511, 0, 1);
            this.value = new SmartHandler<bool>(false);
            // The read returns an address and a state; only the state is kept, so Address is never
            // updated from the camera.
            this.RefreshValue = new SmartAction(() =>
            {
                ushort addr;
                bool valueX;
                if (artemisDLL.CameraSpecificOptionGet(handle, id, out addr, out valueX) == ArtemisError.OK)
                {
                    this.value.Value = valueX;
                }
            }, null);
            // Each change to Address is written to the camera at once, using the handle held at
            // that moment.
            base.AddListen(Address.Value, () =>
            {
                artemisDLL.CameraSpecificOptionSet(handle, id, Address.Value.Value); 
            });
        }

        #region ICameraSpecificOptionsDebugIOLine Members

        /// <summary>
        /// Keeps the handle only when the camera reports the option, and then reads the line state
        /// once; otherwise the stored handle becomes zero.
        /// </summary>
        public void SetHandle(IntPtr handle)
        {
            if (artemisDLL.HasCameraSpecificOption(handle, id))
            {
                this.handle = handle;
                RefreshValue.Perform();
            }
            else
            {
                this.handle = IntPtr.Zero;
            }
        }

        public ISmartRangeInt Address
        {
            get;
            private set;
        }

        public ISmartHandler<bool> Value
        {
            get { return this.value; }
        }

        public ISmartAction RefreshValue
        {
            get;
            private set;
        }
        #endregion
    }

    public class CameraSpecificOptionsDebugIOLineEmpty : ICameraSpecificOptionsDebugIOLine
    {
        /// <summary>
        /// One shared instance serves every caller, since it holds no state of its own.
        /// </summary>
        private static CameraSpecificOptionsDebugIOLineEmpty empty = new CameraSpecificOptionsDebugIOLineEmpty();
        public static ICameraSpecificOptionsDebugIOLine Empty
        {
            get
            {
                return empty;
            }
        }

        #region ICameraSpecificOptionsDebugIOLine Members

        public ISmartRangeInt Address
        {
            get { return SmartRangeInt.Empty; }
        }

        public ISmartHandler<bool> Value
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartAction RefreshValue
        {
            get { return SmartAction.Empty; }
        }

        #endregion
    }

    /// <summary>
    /// Forwards Address, Value and RefreshValue to the object last passed to Set.
    /// </summary>
    public class CameraSpecificOptionsDebugIOLineHolder : ICameraSpecificOptionsDebugIOLine
    {
        private SmartRangeIntHolder address;

        private SmartHandlerHolder<bool> value;

        private SmartActionHolder refreshValue;

        public CameraSpecificOptionsDebugIOLineHolder()
        {
            this.address = new SmartRangeIntHolder();
            this.value = new SmartHandlerHolder<bool>();
            this.refreshValue = new SmartActionHolder(null);
        }

        public void Clear()
        {
            this.Set(null);
        }

        public void Set(ICameraSpecificOptionsDebugIOLine debug)
        {
            // null, which Clear also passes, detaches all three holders.
            if (debug == null)
            {
                this.address.Clear();
                this.value.Clear();
                this.refreshValue.Clear();
            }
            else
            {
                this.address.SetFrom(debug.Address);
                this.value.SetHandler(debug.Value);
                this.refreshValue.SetAction(debug.RefreshValue);
            }
        }

        #region ICameraSpecificOptionsDebugIOLine Members

        public ISmartRangeInt Address
        {
            get { return this.address; }
        }

        public ISmartHandler<bool> Value
        {
            get { return this.value; }
        }

        public ISmartAction RefreshValue
        {
            get { return this.refreshValue; }
        }

        #endregion
    }
}
