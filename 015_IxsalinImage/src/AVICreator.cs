/*
 * Gives the program one shared AVI creator that can be swapped at run time. AVICreator.App always
 * returns the same AVICreatorHolder, created in the static constructor. That holder forwards Open,
 * WriteFrame, SaveAVI and Close to whatever IAVICreator was last passed to Install, or to the
 * shared AVICreatorEmpty instance when Install got null or was never called. The holder's
 * IsAvailable follows the installed creator's IsAvailable and is cleared for the empty creator, so
 * callers can keep one reference across swaps.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    /// <summary>
    /// Creator whose methods do nothing and whose IsAvailable starts at false; the holder forwards
    /// to its single static instance when no real creator is installed.
    /// </summary>
    public class AVICreatorEmpty : IAVICreator
    {
        public static IAVICreator App
        {
            get { return app; }
        }
        public AVICreatorEmpty()
        {
            IsAvailable = new SmartHandler<bool>(false);
        }

        public ISmartHandler<bool> IsAvailable { get; private set; }

        public void Close()
        {
        }
        public void Open(string fileName, int width, int height, uint fps)
        {
        }
        public void SaveAVI(string fileName, uint fps)
        {
        }
        public void WriteFrame(byte[] img)
        {
        }

        private static IAVICreator app = new AVICreatorEmpty();
    }

    public class AVICreatorHolder : IAVICreator
    {
        IAVICreator creator;

        SmartHandlerHolder<bool> isAvailable;

        public AVICreatorHolder()
        {
            isAvailable = new SmartHandlerHolder<bool>();
            Clear();
        }

        public void Clear()
        {
            Set(null);
        }
        public void Set(IAVICreator creator)
        {
            // Null falls back to the shared empty creator, so the forwarding methods always have
            // an object to call.
            if (creator == null)
            {
                this.creator = AVICreatorEmpty.App;
                isAvailable.Clear();
            }
            else
            {
                this.creator = creator;
                // IsAvailable on the holder is pointed at the new creator's handler, so
                // availability reported through App changes along with the creator.
                isAvailable.SetHandler(creator.IsAvailable);
            }
        }
        public void Open(string fileName, int width, int height, uint fps)
        {
            creator.Open(fileName, width, height, fps);
        }
        public void SaveAVI(string fileName, uint fps)
        {
            creator.SaveAVI(fileName,fps);
        }
        public void WriteFrame(byte[] img)
        {
            creator.WriteFrame(img);
        }
        public void Close()
        {
            creator.Close();
        }

        public ISmartHandler<bool> IsAvailable
        {
            get { return isAvailable; }
        }
    }

    public static class AVICreator
    {
        public static void Install(IAVICreator toSet)
        {
            creator.Set(toSet);
        }
        public static IAVICreator App
        {
            get { return creator; }
        }
        private static AVICreatorHolder creator;
        /// <summary>
        /// Runs before the first use of Install or App, so App never returns null and Install
        /// always has a holder to set.
        /// </summary>
        static AVICreator()
        {
            creator = new AVICreatorHolder();
        }
    }
} 
