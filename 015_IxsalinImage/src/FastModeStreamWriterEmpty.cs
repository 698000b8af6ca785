/*
 * An IFastModeStreamWriter whose Start, Stop and AddImage do nothing. Every property is filled in
 * the constructor, so none of them returns null. Most are empty objects from the Core library.
 * DrawingMode is a real handler fixed at DrawAll, and CancelDecode is the shared
 * SmartAction.Empty. IsAvailable is an extra empty handler kept outside the interface region.
 */
using System;
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class FastModeStreamWriterEmpty : BaseListener, IFastModeStreamWriter
    {
        public FastModeStreamWriterEmpty()
        {
            State = new SmartHandlerEmpty<FastModeTempFileWriterState>();
            Mode = new SmartSetableHandlerEmpty<FastModeStreamWriterMode>();
            // DrawingMode is the only property backed by a working handler; its starting value,
            // DrawAll, matches the one used by FastModeStreamWriter.
            DrawingMode = new SmartHandler<FastModeDrawingMode>(FastModeDrawingMode.DrawAll);
            SizeLimit = new SmartRangeDoubleEmpty();
            DrawEvery = new SmartRangeDoubleEmpty();
            CancelDecode = SmartAction.Empty;
            StreamProgress = EmptyCreator.Create<IProgress>();
            DecodeProgress = EmptyCreator.Create<IProgress>();
            IsAvailable = new SmartHandlerEmpty<bool>();
        }

        public void Start(ICamera2 camera, string filename, string filepath)
        {

        }
        public void Stop()
        {


        }
        public void AddImage(IntPtr pointer)
        {


        }
        #region IFastModeStreamWriter Members
        public ISmartHandler<FastModeTempFileWriterState> State { get; private set; }
        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }
        #endregion

        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }
        public ISmartRangeDouble SizeLimit { get; private set; }
        public ISmartRangeDouble DrawEvery { get; private set; }
        public ISmartAction CancelDecode { get; private set; }
        public IProgress StreamProgress { get; private set; }
        public IProgress DecodeProgress { get; private set; }
        public ISmartHandler<bool> IsAvailable { get; private set; }
    }
}
