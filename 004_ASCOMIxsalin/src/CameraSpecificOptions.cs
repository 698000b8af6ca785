using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace ASCOM.Ixsalin
{
    /// <summary>
    /// The sensor options of a camera that the setup dialog edits. Each reads the camera when made
    /// and writes to it when its value changes.
    /// </summary>
    internal interface ICameraSpecificOptions
    {
        ICameraSpecificOptions<bool> IxsalinHorizonPadData { get; }
        ICameraSpecificOptions<bool> IxsalinHorizonEvenIllumination { get; }
        ICameraSpecificRange<ushort> IxsalinHorizonCustomGain { get; }
        ICameraSpecificRange<ushort> IxsalinHorizonCustomOffset { get; }
        ICameraSpecificOptions<IxsalinHorizonGOPresetMode> IxsalinHorizonGOPresetMode { get; }
    }

    internal class CameraSpecificOptions : ICameraSpecificOptions
    {
        public CameraSpecificOptions(IntPtr handle, IArtemisDLL dll)
        {
            IxsalinHorizonPadData = Option(global::Ixsalin.Image.CameraSpecificOptions.ID_PadData, u => u != 0, b => (ushort)(b ? 1 : 0), handle, dll);
            IxsalinHorizonEvenIllumination = Option(global::Ixsalin.Image.CameraSpecificOptions.ID_EvenIllumination, u => u != 0, b => (ushort)(b ? 1 : 0), handle, dll);
            IxsalinHorizonGOPresetMode = Option(global::Ixsalin.Image.CameraSpecificOptions.ID_GOPresetMode, u => (IxsalinHorizonGOPresetMode)u, m => (ushort)m, handle, dll);
            IxsalinHorizonCustomGain = Range(global::Ixsalin.Image.CameraSpecificOptions.ID_GOCustomGain, handle, dll);
            IxsalinHorizonCustomOffset = Range(global::Ixsalin.Image.CameraSpecificOptions.ID_GOCustomOffset, handle, dll);
        }

        public ICameraSpecificOptions<bool> IxsalinHorizonPadData { get; private set; }
        public ICameraSpecificOptions<bool> IxsalinHorizonEvenIllumination { get; private set; }
        public ICameraSpecificRange<ushort> IxsalinHorizonCustomGain { get; private set; }
        public ICameraSpecificRange<ushort> IxsalinHorizonCustomOffset { get; private set; }
        public ICameraSpecificOptions<IxsalinHorizonGOPresetMode> IxsalinHorizonGOPresetMode { get; private set; }

        static ICameraSpecificOptions<T> Option<T>(ushort id, Func<ushort, T> converter, Func<T, ushort> convertBack, IntPtr handle, IArtemisDLL dll)
        {
            var option = new CameraSpecificOptionAsUShort<T>(id, converter, convertBack, dll);
            option.SetHandle(handle);
            return option;
        }

        static ICameraSpecificRange<ushort> Range(ushort id, IntPtr handle, IArtemisDLL dll)
        {
            var range = new CameraSpecificRangeUShort(id, dll);
            range.SetHandle(handle);
            return range;
        }
    }

    /// <summary>The options of no camera: none is there.</summary>
    internal class CameraSpecificOptionsEmpty : CameraSpecificOptions
    {
        public CameraSpecificOptionsEmpty() : base(IntPtr.Zero, global::Ixsalin.Core.ArtemisDLL.Direct)
        {
        }
    }
}
