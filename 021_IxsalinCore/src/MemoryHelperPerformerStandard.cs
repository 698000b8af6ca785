/*
 * The default performer is a shared instance exposed as App. It copies bytes or UInt16 values
 * between two pointers with a forward loop, one element per iteration, and a count of zero or less
 * copies nothing.
 */
using System;

namespace Ixsalin.Core
{
    public unsafe class MemoryHelperPerformerStandard : IMemoryHelperPerformer
    {
        private static IMemoryHelperPerformer app = new MemoryHelperPerformerStandard();
        public static IMemoryHelperPerformer App { get { return app; } }

        public unsafe void Copy(IBytePointer source, IBytePointer destination, Int32 nByte)
        {
            byte* destPointer = destination.Pointer;
            byte* srcPointer = source.Pointer;
            for (Int32 i = 0; i < nByte; i++)
                destPointer[i] = srcPointer[i];
        }

        public unsafe void Copy(IUShortPointer source, IUShortPointer destination, Int32 nUShort)
        {
            // nUShort counts 16-bit elements, not bytes, so a count of 3 moves 6 bytes.
            UInt16* destPointer = destination.Pointer;
            UInt16* srcPointer = source.Pointer;
            for (Int32 i = 0; i < nUShort; i++)
                destPointer[i] = srcPointer[i];
        }
    }
}
