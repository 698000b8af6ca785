/*
 * Reads a fixed sequence of camera properties from a byte array through BytesHelper, moving the
 * shared index forward as it goes. The parameterless constructor sets every value to zero or empty
 * until SetFromBytes runs.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Core
{
    public class ArtemisProperties : IBytesSetable
    {
        public ArtemisProperties()
        {
            Protocol = 0;
            NPixelsX = 0;
            NPixelsY = 0;
            PixelMicronsX = 0;
            PixelMicronsY = 0;

            CCDFlags = 0;
            Cameraflags = 0;

            Description = String.Empty;
            Manufacturer = String.Empty;
        }

        /// <summary>
        /// Fields are read in a set order: three ints, two floats, two ints, then two strings.
        /// Changing this order changes how every later field is decoded.
        /// </summary>
        public void SetFromBytes(IArray<byte> bytes, ref int index)
        {
            Protocol = BytesHelper.ReadInt(bytes, ref index);
            NPixelsX = BytesHelper.ReadInt(bytes, ref index);
            NPixelsY = BytesHelper.ReadInt(bytes, ref index);

            PixelMicronsX = BytesHelper.ReadFloat(bytes, ref index);
            PixelMicronsY = BytesHelper.ReadFloat(bytes, ref index);

            CCDFlags = BytesHelper.ReadInt(bytes, ref index);
            Cameraflags = BytesHelper.ReadInt(bytes, ref index);

            Description = BytesHelper.ReadStringRaw(bytes, ref index);
            // The index is set to absolute position 72, not moved relative to where Description
            // ended, so Manufacturer is always read from there.
            index = 72;
            Manufacturer = BytesHelper.ReadStringRaw(bytes, ref index);
        }

        public int Protocol { get; private set; }
        public int NPixelsX { get; private set; }
        public int NPixelsY { get; private set; }
        public float PixelMicronsX { get; private set; }
        public float PixelMicronsY { get; private set; }
        public int CCDFlags { get; private set; }
        public int Cameraflags { get; private set; }
        public String Description { get; private set; }
        public String Manufacturer { get; private set; }
    }
}
