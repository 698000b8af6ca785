/*
 * Lens formulas behind the calculator: a linear minimum distance from a field width, a focus scale
 * value from a distance, and a depth of field per f-stop. CalcFNumber searches those depths to
 * pick the widest aperture that exceeds the target. Coefficients come partly from application
 * settings and partly from constants for the New lens.
 */
namespace OsirisParamsCalculator
{
	using OsirisParamsCalculator.Properties;
	using System;

	public enum FStop
	{
		/// <summary>
		/// Each value equals its f-number and is cast to int in CalcDepthOfField.
		/// </summary>
		f8 = 8,
		f11 = 11,
		f16 = 16,
		f22 = 22,
		f32 = 32
	}

	public enum LensType
	{
		Unset = 0,
		Old,
		New
	}

	public class Work
	{
		/// <summary>
		/// Calcs the minimum distace of the camera based on the field requested
		/// </summary>
		/// <param name="field">Requested field in metres</param>
		/// <returns>Is the distance recommended by these calcs</returns>
		public static double CalcMinDistance(double field, LensType lensType)
		{
			double coefA, coefB;
			if (lensType == LensType.New)
			{
				coefA = Settings.Default.DistCoefA;
				coefB = 0.3215;
			}
			else
			{
				coefA = Settings.Default.DistCoefA;
				coefB = Settings.Default.DistCoefB;
			}
			return coefA * field + coefB;
		}

		public static double CalcFocusScale(double distance, LensType lensType)
		{
			double coefA, coefB;
			if (lensType == LensType.New)
			{
				// A distance of exactly 2.0 falls through to the last band. For example, 3 m gives
				// -1.695*3+7.525=2.44.
				if (distance > 2)
				{
					coefA = -1.695;
					coefB = 7.525;
				}
				else if (distance < 2.0 && distance >= 1.75)
				{
					coefA = -20;
					coefB = 41.5;
				}
                else
                {
					coefA = -20.69;
					coefB = 41.931;
				}
				// Results below 2 are clamped to 2.
				return Math.Max(coefA * distance + coefB, 2);
			}
			distance *= 1000;
			double Wd = Settings.Default.FocusCoefA;
			double Wf = Settings.Default.FocusCoefB;
			double F = Settings.Default.FocusF;
			double L = distance - Wf;
			// Distance is in millimetres here. The root is real only when L is at least 4F, which
			// with the default settings means about 0.6 m, below the 0.7 m validation minimum.
			return 0.5 * (L - Math.Sqrt(L * L - 4 * L * F)) - Wd + 5;
		}

		public static FStop CalcFNumber(double distance, double depth, out double dof, LensType lensType)
		{
			// Tries f8, f11 and f16 in turn; if none exceeds the depth, f22 is returned with its
			// own depth of field even when that is too small.
			dof = CalcDepthOfField(distance, FStop.f8, lensType);
			if (dof > depth)
				return FStop.f8;
			dof = CalcDepthOfField(distance, FStop.f11, lensType);
			if (dof > depth)
				return FStop.f11;
			dof = CalcDepthOfField(distance, FStop.f16, lensType);
			if (dof > depth)
				return FStop.f16;
			dof = CalcDepthOfField(distance, FStop.f22, lensType);
			return FStop.f22;
		}

		private static double CalcDepthOfField(double distance, FStop fStop, LensType lensType)
        {
			double wavelength = Settings.Default.DepthOfFieldLambda; //Wavelength constant lambda in metres
			double Lf = Settings.Default.DepthOfFieldF; // Focal Length in metres
			double e = 0.00005; //Size of the circle of confusion
			double F = (int)fStop;
			double H = distance;
			double V = 0.5  * (H + Math.Sqrt(H * H - 4 * Lf * H));
			// Example at f8 with the defaults and 1 m: V≈0.816, and the result is about 0.0114 m.
			return (4 * V * V) /(Lf * Lf) * (F * F) * wavelength;
		}
	}
}
