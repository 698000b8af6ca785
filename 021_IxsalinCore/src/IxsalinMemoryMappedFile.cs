/*
 * Provides a resizable block of shared memory that callers read and write through pointer objects.
 * It is backed either by a file on disk or by a named map with no file. No map exists until
 * SetSize is given a positive size, and the map is rebuilt only when a larger size is requested,
 * so Size can be smaller than the mapped capacity. Shutdown disposes the map and deletes the
 * backing file.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;


namespace Ixsalin.Core
{
    public class IxsalinMemoryMappedFile : IIxsalinMemoryMappedFile
    {
        bool isPersisted;
        private string file;
        /// <summary>
        /// fileLength is the capacity of the current map; nBytes is the size last requested, which
        /// Size reports.
        /// </summary>
        int fileLength;
        int nBytes;

        MemoryMappedFile memoryMappedFile;

        public IxsalinMemoryMappedFile(String file, bool isPersisted = true)
        {
            this.isPersisted = isPersisted;
            this.file = file;
            fileLength = 0;
        }
        public void Shutdown()
        {
            ClearAll();
            Tools.DeleteFile(file);
            nBytes = 0;
        }
        private void ClearAll()
        {
            if (memoryMappedFile != null)
            {
                memoryMappedFile.Dispose();
                memoryMappedFile = null;
            }
            Tools.DeleteFile(file);
        }
        public void CopyFrom(IIxsalinMemoryMappedFile file)
        {
            if(file == null)
            {
                SetSize(0);
                return;
            }

            // The source's size is applied first, so this map is large enough before nBytes bytes
            // are copied through MemoryHelper.
            SetSize(file.Size);
            using (IBytePointer src = CreateBytePointer())
            using (IBytePointer dst = file.CreateBytePointer())
                MemoryHelper.Copy(dst, src, nBytes);
        }
        public void SetSize(int nBytes)
        {
            // The map only grows. Example: SetSize(100) builds a 100-byte map; SetSize(50) keeps
            // it and sets Size to 50; SetSize(200) disposes it, deletes the file and builds a
            // 200-byte map, so the earlier contents are lost.
            if(fileLength<nBytes)
            {
                ClearAll();
                try
                {
                    if (nBytes > 0)
                    {
                        Tools.CreateDirectoryForFile(file);


                        // Grants full control to the world SID, so accounts other than the
                        // creator's can open the map.
                        AccessRule<MemoryMappedFileRights> ev = new AccessRule<MemoryMappedFileRights>(
                            new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                            MemoryMappedFileRights.FullControl,
                            InheritanceFlags.None,
                            PropagationFlags.None,
                            System.Security.AccessControl.AccessControlType.Allow);

                        MemoryMappedFileSecurity security = new MemoryMappedFileSecurity();
                        security.AddAccessRule(ev);


                        if (isPersisted)
                        {
                            // Mono maps no more than the file holds, so the file is made as large as the map first.
                            var stream = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            if (stream.Length < nBytes)
                                stream.SetLength(nBytes);
                            memoryMappedFile = MemoryMappedFile
                                        .CreateFromFile(stream
                                        , Path.GetFileName(file), nBytes, MemoryMappedFileAccess.ReadWrite, 
                                        security, 
                                        HandleInheritability.None, false);
                        }
                        else
                        {
                            // Only the file-name part is used as the map name, so two objects with
                            // equal file names open the same named map here.
                            memoryMappedFile = MemoryMappedFile
                                        .CreateOrOpen(Path.GetFileName(file), nBytes);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CrashReporter.WriteException("IxsalinMemoryMappedFile-SetSize", ex);
                }

                fileLength = nBytes;
            }
            this.nBytes = nBytes;
        }
        /// <summary>
        /// Each pointer wraps the map that exists when it is created; a growing SetSize disposes
        /// that map, so create pointers after sizing.
        /// </summary>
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


        public int Size
        {
            get
            {
                return nBytes;
            }
        }
    }
}
