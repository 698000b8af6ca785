/*
 * Holds bitmap wrappers and a serialisable byte stream. IxsalinBitmapStandard passes each update
 * to a BitmapCreator, either from an image or from a memory-mapped byte file. GetBitmapAs returns
 * that creator cast to the requested type, or null when it is not of that type. IxsalinImageStream
 * writes its bytes as an int length followed by the bytes and reads back the same layout, moving
 * the caller's index forward.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class IxsalinBitmapBase
    {
        /// <summary>
        /// UseMemoryMappedFile starts as false for every bitmap type.
        /// </summary>
        protected IxsalinBitmapBase(BitmapType type) { Type = type;  UseMemoryMappedFile = new SmartHandler<bool>(false);  }

        public BitmapType Type { get; private set; }
        public ISetableSmartHandler<bool> UseMemoryMappedFile { get; private set; }
    }

    public class IxsalinBitmapStandard : IxsalinBitmapBase, IIxsalinBitmapEditor
    {
        private BitmapCreator bm;
        public IxsalinBitmapStandard()
            : base(BitmapType.Standard)
        {
            bm = new BitmapCreator();
        }

        public void Update(IImage image)
        {
            bm.SetFrom(image);
        }

        public void Update(IIxsalinMemoryMappedFile bytesFile, ImageType type, IImageDetails imageDetails)
        {
            bm.SetFrom(bytesFile, type, imageDetails);
        }

        public T GetBitmapAs<T>() where T : class
        {
            return bm as T;
        }
    }

    public class IxsalinImageStream : IIxsalinImageStream, IIxsalinSerialiser
    {
        private byte[] bytes;

        public IxsalinImageStream() { bytes = null; }
        public IxsalinImageStream(byte[] bytes) { this.bytes = bytes; }
        public void SetBytes(byte[] bytes) { this.bytes = bytes; }

        /// <summary>
        /// A null array is written as length 0 with no data, so reading it back gives an empty
        /// array rather than null.
        /// </summary>
        public void AddTo(SimpleArray<byte> data)
        {
            if (bytes == null)
            {
                BytesHelper.AddInt(0, data);
            }
            else
            {
                BytesHelper.AddInt(bytes.Length, data);
                data.AddRange(bytes);
            }
        }

        /// <summary>
        /// The length is read first, then that many bytes are copied out. The index ends just past
        /// the data, so the next field can be read from there.
        /// </summary>
        public void ReadFrom(IArray<byte> data, ref int index)
        {
            int num = BytesHelper.ReadInt(data, ref index);
            bytes = new byte[num];
            MemoryHelper.Copy(data, bytes, index, 0, num);
            index += num;
        }

        public byte[] Bytes { get { return bytes; } }
    }
}
