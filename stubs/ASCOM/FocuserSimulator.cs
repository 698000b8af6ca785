// Stand-in for the ASCOM platform's focuser simulator (own minimal code, not a rebuild): a focuser
// of 0 to 50000 steps that moves toward the position asked for at 10000 steps a second, reporting
// IsMoving until it gets there. It is absolute unless its profile value Absolute is false; then
// Move takes an offset from where it is.
using System;
using System.Runtime.InteropServices;
using ASCOM.Utilities;

namespace ASCOM.Simulator
{
    [ProgId("ASCOM.Simulator.Focuser")]
    public class Focuser
    {
        const double StepsPerSecond = 10000;
        int from = 25000, target = 25000;
        DateTime start = DateTime.Now;

        readonly bool absolute = Convert.ToBoolean(new Profile { DeviceType = "Focuser" }.GetValue("ASCOM.Simulator.Focuser", "Absolute", "", "true"));

        public bool Absolute { get { return absolute; } }
        public bool Connected { get; set; }
        public bool Link { get { return Connected; } set { Connected = value; } }
        public int MaxStep { get { return 50000; } }
        public bool IsMoving { get { return Position != target; } }

        public int Position
        {
            get
            {
                double moved = (DateTime.Now - start).TotalSeconds * StepsPerSecond;
                return moved >= Math.Abs(target - from) ? target : from + Math.Sign(target - from) * (int)moved;
            }
        }

        public void Move(int position)
        {
            from = Position;
            target = Math.Max(0, Math.Min(MaxStep, absolute ? position : from + position));
            start = DateTime.Now;
        }
    }
}
