/*
 * Static entry point for raw memory copies. Pointer-to-pointer copies are routed through a
 * replaceable IMemoryHelperPerformer, which defaults to MemoryHelperPerformerStandard.App. The
 * array overloads pin their arrays with SafeBytePointer at the given start index, then either pass
 * the pointers to the performer or copy byte by byte. No overload checks bounds, so every start
 * index plus nByte must lie inside its buffer.
 */
using System;

namespace Ixsalin.Core
{
    public static class MemoryHelper
    {
        private static IMemoryHelperPerformer performer = MemoryHelperPerformerStandard.App;
        /// <summary>
        /// Passing null restores the standard performer, so performer is never null.
        /// </summary>
        public static void SetPerformer(IMemoryHelperPerformer toSet)
        {
            if (toSet == null)
                performer = MemoryHelperPerformerStandard.App;
            else
                performer = toSet;
        }

        public static void Copy(IBytePointer source, IBytePointer destination, Int32 nByte)
        {
            performer.Copy(source, destination, nByte);
        }

        public static void Copy(IUShortPointer source, IUShortPointer destination, Int32 nUShort)
        {
            performer.Copy(source, destination, nUShort);
        }

        public static void Copy(Byte[] source, Byte[] destination, Int32 iStartSource, Int32 iStartDestination, Int32 nByte)
        {
            // The offsets go into the SafeBytePointer constructors, so the performer copies from
            // index 0 of each pointer.
            using (IBytePointer srcPointer = new SafeBytePointer(source, iStartSource))
            {
                using (IBytePointer destPointer = new SafeBytePointer(destination, iStartDestination))
                {
                    Copy(srcPointer, destPointer, nByte);
                }
            }
        }

        public static unsafe void Copy(IArray<Byte> source, Byte[] destination, Int32 iStartSource, Int32 iStartDestination, Int32 nByte)
        {
            RawArray<byte> rawSource = source as RawArray<byte>;
            // An IArray that isn't a RawArray<byte> is read through its indexer one element at a
            // time. A RawArray exposes its backing array, which is pinned and copied through the
            // performer instead.
            if (rawSource == null)
            {
                using (IBytePointer destPointer = new SafeBytePointer(destination, iStartDestination))
                {
                    byte* d_ptr = destPointer.Pointer;
                    for (Int32 i = 0; i < nByte; i++)
                        d_ptr[i] = source[i + iStartSource];
                }
            }
            else
            {
                using (IBytePointer srcPointer = new SafeBytePointer(rawSource.Raw, iStartSource))
                {
                    using (IBytePointer destPointer = new SafeBytePointer(destination, iStartDestination))
                    {
                        Copy(srcPointer, destPointer, nByte);
                    }
                }
            }
        }

        /// <summary>
        /// Only the destination is offset through its pointer; the source offset is added to each
        /// index, so iStartSource 4 with i 0 reads source.Pointer[4].
        /// </summary>
        public static unsafe void Copy(IBytePointer source, Byte[] destination, Int32 iStartSource, Int32 iStartDestination, Int32 nByte)
        {
            using (IBytePointer destPointer = new SafeBytePointer(destination, iStartDestination))
            {
                byte* dest_ptr = destPointer.Pointer;
                for (Int32 i = 0; i < nByte; i++)
                    dest_ptr[i] = source.Pointer[i + iStartSource];
            }
        }
    }
}
