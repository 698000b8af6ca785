/*
 * Holds one set of exposure parameters: exposure time, binning mode, X and Y binning, subframe,
 * colour mode, and optional gain, offset, filter and temperature values. Each value sits in a
 * smart handler or range object. The constructor creates all of them with defaults. SetFrom then
 * copies another IExposureParams2 into these same objects rather than replacing them, so
 * references already taken to this instance's handlers stay valid.
 */
namespace Ixsalin.Image
{
  using System;

  using Ixsalin.Core;

  public class ExposureParams2 : IExposureParams2
  {
    public ExposureParams2()
    {
      this.ExposureTime = SmartRangeTimeSpan.CreateLinear(
        TimeSpan.FromMilliseconds(1), TimeSpan.MaxValue, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
      this.BinningMode = new SmartHandler<BinningMode>(Ixsalin.Image.BinningMode.Normal);
      this.XBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);
      this.YBin = SmartRangeInt.CreateLinear(1, 16, 1, 1);
      this.Subframe = new Subframe();
      this.ColourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);

      // The nullable handlers start as null, so an instance built here carries no gain, offset,
      // filter or temperature value until SetFrom supplies one.
      this.gain = new SmartHandler<UInt16?>(null);
      this.offset = new SmartHandler<UInt16?>(null);
      this.filter = new SmartHandler<UInt16?>(null);
      this.setTemp = new SmartHandler<double?>(null);
      this.ccdTemp = new SmartHandler<double?>(null);
    }
    public ExposureParams2(IExposureParams2 exposureParams)
      : this()
    {
    }

    /// <summary>
    /// Values are pushed into the existing handlers one by one. XBin and YBin take the inner range
    /// value (Value.Value), while ExposureTime hands over the source's range value as a whole. Null
    /// optional values from the source are copied as null.
    /// </summary>
    public void SetFrom(IExposureParams2 exposureParams)
    {
      this.ExposureTime.Value.SetValue(exposureParams.ExposureTime.Value);
      this.BinningMode.SetValue(exposureParams.BinningMode.Value);
      this.XBin.Value.SetValue(exposureParams.XBin.Value.Value);
      this.YBin.Value.SetValue(exposureParams.YBin.Value.Value);
      this.Subframe.Set(exposureParams.Subframe);
      this.ColourMode.SetValue(exposureParams.ColourMode.Value);

      this.gain.SetValue(exposureParams.Gain.Value);
      this.offset.SetValue(exposureParams.Offset.Value);
      this.filter.SetValue(exposureParams.Filter.Value);
      this.setTemp.SetValue(exposureParams.SetTemp.Value);
      this.ccdTemp.SetValue(exposureParams.CCDTemp.Value);
    }

    public ISmartRangeTimeSpan ExposureTime
    {
      get;
      private set;
    }
    public ISetableSmartHandler<BinningMode> BinningMode
    {
      get;
      private set;
    }

    public ISmartRangeInt XBin
    {
      get;
      private set;
    }
    public ISmartRangeInt YBin
    {
      get;
      private set;
    }
    public ISubframe Subframe
    {
      get;
      private set;
    }
    public ISetableSmartHandler<CameraColourMode> ColourMode
    {
      get;
      private set;
    }

    /// <summary>
    /// The concrete SmartHandler is kept privately so that SetFrom can write to it, while Gain and
    /// Offset expose only the read-only ISmartHandler view.
    /// </summary>
    private SmartHandler<UInt16?> gain;
    public ISmartHandler<ushort?> Gain
    {
      get { return this.gain; }
    }
    private SmartHandler<UInt16?> offset;
    public ISmartHandler<ushort?> Offset
    {
      get { return this.offset; }
    }
    private SmartHandler<UInt16?> filter;
    public ISetableSmartHandler<ushort?> Filter
    {
      get { return this.filter; }
    }
    private SmartHandler<Double?> setTemp;
    public ISetableSmartHandler<double?> SetTemp
    {
      get { return this.setTemp; }
    }
    private SmartHandler<Double?> ccdTemp;
    public ISetableSmartHandler<double?> CCDTemp
    {
      get { return this.ccdTemp; }
    }
  }
}
