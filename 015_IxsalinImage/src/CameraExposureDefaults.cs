/*
 * Builds two fixed, ascending lists of camera exposure times once, in the static constructor, and
 * returns the same list objects from read-only properties. The two lists differ only in a leading
 * zero entry in the second one.
 */
using Ixsalin.Core;
using System;


namespace Ixsalin.Image {
	public static class CameraExposureDefaults {
		static private IArray<TimeSpan> exposureValues;
		static private IArray<TimeSpan> exposureValuesWithZero;

		static CameraExposureDefaults() {
			exposureValues = CreateExposureValues (false);
			exposureValuesWithZero = CreateExposureValues (true);
		}

		static public IArray<TimeSpan> ExposureValues {
			get { return exposureValues; }
		}

		static public IArray<TimeSpan> ExposureValuesWithZero {
			get { return exposureValuesWithZero; }
		}

		static private IArray<TimeSpan> CreateExposureValues(bool withZero) {
			SimpleArray<TimeSpan> lst = new SimpleArray<TimeSpan> ();
			if (withZero) {
				lst.Add(TimeSpan.FromSeconds(0), true);
			}
			lst.Add (TimeSpan.FromMilliseconds (1), true);
			lst.Add (TimeSpan.FromMilliseconds (5), true);
			lst.Add (TimeSpan.FromMilliseconds (10), true);
			lst.Add (TimeSpan.FromMilliseconds (50), true);
			lst.Add (TimeSpan.FromMilliseconds (100), true);
			lst.Add (TimeSpan.FromMilliseconds (500), true);
			// The spacing widens as times grow. There are 6 millisecond entries, then 1 s to 9.5 s
			// in half seconds (17 values; 0.5 is exact in binary, so k never drifts), whole
			// seconds up to 19, 5 s steps up to 55, 10 s steps up to 110, and 30 s steps from 120
			// to 600. Whole minutes 11 to 60 follow, for 114 entries, or 115 with zero.
			for (double k=1; k<10; k+=0.5) {
				lst.Add (TimeSpan.FromSeconds (k), true);
			}
			for (int k=10; k<20; k++) {
				lst.Add (TimeSpan.FromSeconds (k), true);
			}
			for (int k=20; k<60; k+=5) {
				lst.Add (TimeSpan.FromSeconds (k), true);
			}
			for (int k=60; k<120; k+=10) {
				lst.Add (TimeSpan.FromSeconds (k), true);
			}
			for (int k=120; k<=600; k+=30) {
				lst.Add (TimeSpan.FromSeconds (k), true);
			}
			for (int k=11; k<=60; k++) {
				lst.Add (TimeSpan.FromMinutes (k), true);
			}
			return lst;
		}
	}  



}
