/*
 * Routes all image saving through one static facade to a replaceable performer. Until SetPerformer
 * supplies a real implementation, the default performer answers every save with false and writes
 * nothing. Passing null to SetPerformer restores that default, so the facade never holds a null
 * performer.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Default performer for BitmapSaver. Each of its six save overloads ignores its arguments and
    /// returns false, so callers see every save as failed without any exception.
    /// </summary>
    class BitmapSaverPerformerEmpty : IBitmapSaverPerformer
    {
        #region Construction
        /// <summary>
        /// One shared instance created at type initialisation; BitmapSaver uses it at start-up and
        /// whenever SetPerformer receives null.
        /// </summary>
        static IBitmapSaverPerformer app = new BitmapSaverPerformerEmpty();
        public static IBitmapSaverPerformer App
        {
            get { return app; }
        }
        #endregion
        #region IBitmapSaver Members
        public bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }
        public bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }
        public bool SaveMono(Stream writer, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }
        public bool SaveColour(Stream writer, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer)
        {
            return false;
        }
        public bool SaveMono(string path, ImageSaveType type, IMonoImage monoImage)
        {
            return false;
        }
        public bool SaveColour(string path, ImageSaveType type, IColourImage colourImage)
        {
            return false;
        }
        #endregion
    }
    public static class BitmapSaver
    {
        #region Set Perform Members
        /// <summary>
        /// The single performer that every static save call goes through. Replacing it changes
        /// behaviour for every caller in the process at once.
        /// </summary>
        static IBitmapSaverPerformer performer = BitmapSaverPerformerEmpty.App;
        /// <summary>
        /// Null falls back to the empty performer, so later save calls return false instead of
        /// throwing on a null reference.
        /// </summary>
        public static void SetPerformer(IBitmapSaverPerformer toSet)
        {
            if (toSet == null)
            {
                performer = BitmapSaverPerformerEmpty.App;
            }
            else
            {
                performer = toSet;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Each overload forwards unchanged and returns the performer's result, which is false
        /// under the default performer.
        /// </summary>
        public static bool SaveMono(string path, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            return performer.SaveMono(path, type, is8Bit, image, buffer);
        }
        public static bool SaveColour(string path, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            return performer.SaveColour(path, type, is8Bit, image, buffer);
        }
        public static bool SaveMono(Stream outStream, ImageSaveType type, bool is8Bit, IMonoImage image, IIxsalinMemoryMappedFile buffer)
        {
            return performer.SaveMono(outStream, type, is8Bit, image, buffer);
        }
        public static bool SaveColour(Stream outStream, ImageSaveType type, bool is8Bit, IColourImage image, IIxsalinMemoryMappedFile buffer)
        {
            return performer.SaveColour(outStream, type, is8Bit, image, buffer);
        }
        public static bool SaveMono(string path, ImageSaveType type, IMonoImage image)
        {
            return performer.SaveMono(path, type, image);
        }
        public static bool SaveColour(string path, ImageSaveType type, IColourImage image)
        {
            return performer.SaveColour(path, type, image);
        }
        #endregion
    }
}
