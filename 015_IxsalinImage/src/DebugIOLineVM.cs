/*
 * View model for one debug I/O line. It passes the line's address range and refresh action
 * straight through and shows the line's current value as text.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class DebugIOLineVM : VMBaseCore
    {
        ICameraSpecificOptionsDebugIOLine ioLine;

        public DebugIOLineVM(string title, ICameraSpecificOptionsDebugIOLine ioLine)
            : base(null)
        {
            this.Title = title;
            this.ioLine = ioLine;
            this.Address = ioLine.Address;
            this.RefreshValue = ioLine.RefreshValue;
            // Value is computed on each read, so a change notification for Value is raised
            // whenever the line's value handler changes.
            AddFireChange(ioLine.Value, () => Value);
        }

        public string Title { get; private set; }
        public ISmartRangeInt Address { get; private set; }
        public string Value { get { return ioLine.Value.Value.ToString(); } }
        public ISmartAction RefreshValue { get; private set; }
    }
}
