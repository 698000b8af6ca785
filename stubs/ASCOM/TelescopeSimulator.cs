// Stand-in for the ASCOM platform's telescope simulator (own minimal code, not a rebuild): one mount,
// shared by every client as the platform's local server shares it, whose pulse guides move it at half
// the sidereal rate (7.5 arc-seconds a second) for the pulse's duration: north and south in
// declination, east and west in right ascension. A new pulse ends the one still running.
using System;
using System.Runtime.InteropServices;
using ASCOM.DeviceInterface;

namespace ASCOM.Simulator
{
    [ProgId("ASCOM.Simulator.Telescope")]
    public class Telescope
    {
        const double GuideRate = 7.5 / 3600;
        static readonly object mount = new object();
        static double rightAscension, declination;
        static GuideDirections direction;
        static DateTime pulseStart, pulseEnd;

        public bool Connected { get; set; }

        /// <summary>Hours.</summary>
        public double RightAscension
        {
            get { lock (mount) { Settle(); return rightAscension / 15; } }
        }

        /// <summary>Degrees.</summary>
        public double Declination
        {
            get { lock (mount) { Settle(); return declination; } }
        }

        public void PulseGuide(GuideDirections guideDirection, int duration)
        {
            lock (mount)
            {
                Settle();
                direction = guideDirection;
                pulseStart = DateTime.Now;
                pulseEnd = pulseStart.AddMilliseconds(duration);
            }
        }

        /// <summary>Moves the mount as far as the running pulse has taken it by now.</summary>
        static void Settle()
        {
            DateTime until = DateTime.Now < pulseEnd ? DateTime.Now : pulseEnd;
            if (until <= pulseStart) return;
            double moved = (until - pulseStart).TotalSeconds * GuideRate;
            pulseStart = until;
            switch (direction)
            {
                case GuideDirections.guideNorth: declination += moved; break;
                case GuideDirections.guideSouth: declination -= moved; break;
                case GuideDirections.guideEast: rightAscension += moved; break;
                case GuideDirections.guideWest: rightAscension -= moved; break;
            }
        }
    }
}
