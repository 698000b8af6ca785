/*
 * Line reader over a file opened read-only with FileShare.ReadWrite, so other writers may keep the
 * file open at the same time. ReadLine returns null at the end of the file, and Dispose closes the
 * reader and its stream.
 */
using System;
using System.IO;


namespace Ixsalin.Core
{
    public class IxsalinFileReader : IDisposable
    {
        private StreamReader reader;

        public IxsalinFileReader(String fileName)
        {
            FileStream f = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            reader = new StreamReader(f);
        }

        public String ReadLine()
        {
            return reader.ReadLine();
        }

        public bool EndOfStream { get { return reader.EndOfStream; } }


        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
