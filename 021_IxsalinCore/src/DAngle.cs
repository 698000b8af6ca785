/*
 * Holds an angle in radians and formats it as degrees to two decimals.
 */
namespace Ixsalin.Core {
	public struct DAngle {
		private double dRad;

		public DAngle (double dRad) {
			this.dRad = dRad;
		}

		public double DRadians {
			get {return dRad;}
		}

		public override string ToString () {
			return string.Format ("{0:f2}°",Angle.RadiansToDegrees*dRad);
		}
	}
}
