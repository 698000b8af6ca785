/*
 * Exposes the Gaussian FWHM-to-sigma factor 2√(2 ln 2) ≈ 2.3548, computed once; a sigma of 2 gives
 * an FWHM of about 4.71.
 */
namespace App.Imaging
{
    using System;

    public class GaussianMath
    {
        public GaussianMath()
        {
        }

        private static double fwhmSigmaFactor = (2.0 * Math.Sqrt(2.0 * Math.Log(2.0)));
        public static double FwhmSigmaFactor
        {
            get
            {
                return fwhmSigmaFactor;
            }
        }
    }
}
