/*
 * Opens an existing file as a read-write memory map and hands out pointer objects over it. A
 * missing file only sets IsValid to false and leaves the map null, so check IsValid before
 * creating pointers. A capacity of 0 makes the map as large as the file, and the stream is closed
 * when Shutdown disposes the map; Shutdown can be called more than once.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Core
{
    public class IxsalinMemoryMappedFileReader : IIxsalinMemoryMappedFileReader
    {
        MemoryMappedFile memoryMappedFile;
        public IxsalinMemoryMappedFileReader(String path)
        {
            if (!File.Exists(path))
                IsValid = false;
            else
            {
                memoryMappedFile = MemoryMappedFile.CreateFromFile(new FileStream(path, FileMode.Open),
                    Path.GetFileName(path), 0,MemoryMappedFileAccess.ReadWrite,null,
                    HandleInheritability.None, false);
                    IsValid = true;
            }
        }
        public void Shutdown()
        {
            if (memoryMappedFile != null)
            {
                memoryMappedFile.Dispose();
                memoryMappedFile = null;
            }
        }
        public bool IsValid { get; private set; }

        public IBytePointer CreateBytePointer()
        {
            return new MemoryMappedBytePointer(memoryMappedFile);
        }
        public IUShortPointer CreateUShortPointer()
        {
            return new MemoryMappedUShortPointer(memoryMappedFile);
        }
        public IFloatPointer CreateFloatPointer()
        {
            return new MemoryMappedFloatPointer(memoryMappedFile);
        }
    }
}
