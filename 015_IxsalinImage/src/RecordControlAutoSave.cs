/*
 * Adapts an auto saver editor to IRecordControl. The record directory is the saver's Directory and
 * IsRecording is its IsAutoSave handler, so turning recording on or off switches auto saving.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class RecordControlAutoSave : IRecordControl
    {
        private IAutoSaverEditor autoSaver;

        public RecordControlAutoSave(IAutoSaverEditor autoSaver)
        {
            this.autoSaver = autoSaver;
        }

        public IIxsalinDirectory RecordDir
        {
            get { return this.autoSaver.Directory; }
        }

        public ISetableSmartHandler<bool> IsRecording
        {
            get { return this.autoSaver.IsAutoSave; }
        }
    }
}
