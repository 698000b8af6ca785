/*
 * Wraps a camera-specific option that holds a gain and offset pair plus a flag telling whether a
 * preset is present. When either Gain or Offset changes, both are sent in one call. After a
 * successful send, both are read back from the camera along with the preset flag. The extension
 * methods give a nullable gain or offset that is null when the camera lacks the option. The Empty
 * and Holder classes implement the same interface without a camera.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class ICameraSpecificOptionGainOffsetPresetExtender
    {
        /// <summary>
        /// Null rather than a stale value when the camera does not support the option.
        /// </summary>
        public static ushort? GetNullableGain(this ICameraSpecificOptionGainOffsetPreset preset)
        {
            if (preset.HasOption.Value)
            {
                return preset.Gain.Value;
            }
            return null;
        }

        public static ushort? GetNullableOffset(this ICameraSpecificOptionGainOffsetPreset preset)
        {
            if (preset.HasOption.Value)
            {
                return preset.Offset.Value;
            }
            return null;
        }
    }

    public class CameraSpecificOptionGainOffsetPreset : BaseListener, ICameraSpecificOptionGainOffsetPreset
    {
        private IArtemisDLL artemisDLL;

        private UInt16 id;

        private IntPtr handle;

        private SmartHandler<bool> hasOption;

        private SmartHandler<bool> hasPreset;

        bool isUpdating;

        public CameraSpecificOptionGainOffsetPreset(UInt16 id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.isUpdating = false;
            this.artemisDLL = artemisDLL;
            this.Gain = new SmartHandler<ushort>(0);
            this.Offset = new SmartHandler<ushort>(0);
            this.hasPreset = new SmartHandler<bool>(false);
            this.hasOption = new SmartHandler<bool>(false);

            // Both handlers share one callback because the camera takes gain and offset in a
            // single call.
            base.AddListen(Gain, OnSetValues);
            base.AddListen(Offset, OnSetValues);
        }

        #region ICameraSpecificOptionGainOffsetPreset Members

        /// <summary>
        /// Set the camera handle to use
        /// </summary>
        /// <param name="handle">Camera handle</param>
        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;

            this.hasOption.Value = artemisDLL.HasCameraSpecificOption(handle, id);
            // When the option is absent nothing is reset, so Gain, Offset and HasPreset keep their
            // earlier values.
            if (this.hasOption.Value)
            {
                LoadValues();
            }
        }

        #endregion

        /// <summary>
        /// Changing one value sends the other's current value with it. Example: setting Gain to 5
        /// while Offset holds 10 sends (5, 10); if that succeeds, LoadValues replaces both with
        /// what the camera then reports.
        /// </summary>
        private void OnSetValues()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }
            if (isUpdating)
            {
                return;
            }

            if (artemisDLL.CameraSpecificOptionSet(handle, id, this.Gain.Value, this.Offset.Value) == ArtemisError.OK)
            {
                LoadValues();
            }
        }

        private void LoadValues()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            bool hasPreset;
            ushort gain, offset;
            // A failed read leaves all three values untouched.
            if (artemisDLL.CameraSpecificOptionGet(handle, id, out hasPreset, out gain, out offset) != ArtemisError.OK)
            {
                return;
            }
            
            // Writing Gain and Offset fires OnSetValues, which would send them and reload again in
            // a cycle; isUpdating breaks it.
            isUpdating = true;
            
            this.hasPreset.Value = hasPreset;
            this.Gain.Value = gain;
            this.Offset.Value = offset;

            isUpdating = false;
        }

        #region ICameraSpecificOptionGainOffsetPreset Members

        public ISmartHandler<bool> HasOption
        {
            get { return this.hasOption; }
        }

        public ISmartHandler<bool> HasPreset
        {
            get { return this.hasPreset; }
        }

        public ISetableSmartHandler<ushort> Gain
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Offset
        {
            get;
            private set;
        }

        #endregion
    }

    /// <summary>
    /// Both flags are always false; Gain and Offset start at 0 and reach no camera.
    /// </summary>
    public class CameraSpecificOptionGainOffsetPresetEmpty : ICameraSpecificOptionGainOffsetPreset
    {
        public CameraSpecificOptionGainOffsetPresetEmpty()
        {
            Gain = new SmartHandler<ushort>(0);
            Offset = new SmartHandler<ushort>(0);
        }

        #region ICameraSpecificOptionGainOffsetPreset Members

        public ISmartHandler<bool> HasOption
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<bool> HasPreset
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<ushort> Gain
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Offset
        {
            get;
            private set;
        }

        #endregion
    }

    public class CameraSpecificOptionGainOffsetPresetHolder : BaseHolder, ICameraSpecificOptionGainOffsetPreset
    {
        public CameraSpecificOptionGainOffsetPresetHolder()
        {}

        #region ICameraSpecificOptionGainOffsetPreset Members

        public ISmartHandler<bool> HasOption
        {
            get;
            private set;
        }

        public ISmartHandler<bool> HasPreset
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Gain
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Offset
        {
            get;
            private set;
        }

        #endregion
    }
}
