/*
 * Limits which camera types the application accepts: only the types listed in the switch pass, and
 * every other value, including any type not named there, is rejected.
 */
using Ixsalin.Core;
using Ixsalin.Image;

namespace Infinity
{
  public class InfinityCameraFilter : ICameraFilter
  {
    #region Implementation of ICameraFilter
    /// <summary>
    ///   Gets whether to allow this camera type
    /// </summary>
    public bool AllowCamera(IxsalinCameraType type)
    {

      // The listed cases fall through to one return true; any type reaching the end returns false.
      switch (type)
      {
      case IxsalinCameraType.IxsalinInfinity:
      case IxsalinCameraType.IxsalinInfinity230:
      case IxsalinCameraType.IxsalinOneSeries:
      case IxsalinCameraType.IxsalinOneEsentric2Series:
      case IxsalinCameraType.IxsalinOneEsentric4Series:
      case IxsalinCameraType.IxsalinOneStar2:
      case IxsalinCameraType.Ixsalin314LSeries:
      case IxsalinCameraType.IxsalinTitanSeries:
      case IxsalinCameraType.IxsalinTitan2Series:
      case IxsalinCameraType.IxsalinTitanSeriesIR:
      case IxsalinCameraType.IxsalinHorizonSeriesMono:
      case IxsalinCameraType.IxsalinHorizonSeriesColor:
      case IxsalinCameraType.IxsalinOmega2Series:
      case IxsalinCameraType.IxsalinOmega4Series:
      case IxsalinCameraType.IxsalinOmega4SeriesIR:
      case IxsalinCameraType.IxsalinOmega8SeriesIR:
      case IxsalinCameraType.IxsalinTrinity2Series:
      return true;

      }

      return false;
    }
    #endregion
  }
}
