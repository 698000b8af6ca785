/*
 * Inert IASCOMFilterWheel used when no hardware is connected: Position is a plain stored value,
 * Disconnect does nothing, and one shared instance is exposed through App.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace FilterWheelDriver.Core.Model
{
    public class ASCOMFilterWheelEmpty : IASCOMFilterWheel
    {
        /// <summary>
        /// Shared instance that FilterWheelChooser assigns whenever no wheel is connected.
        /// </summary>
        private static IASCOMFilterWheel app = new ASCOMFilterWheelEmpty();
        public ASCOMFilterWheelEmpty()
        {
            this.Position = 0;
            this.Names = new string[] { };
            this.FocusOffsets = new int[] { };
        }
        public static IASCOMFilterWheel App
        {
            get { return ASCOMFilterWheelEmpty.app; }
        }
        public short Position { get; set; }

        public string[] Names { get; private set; }

        public int[] FocusOffsets { get; private set; }

        public IFilters Filters { get; private set; }

        public void Disconnect()
        {
        }
    }
}
