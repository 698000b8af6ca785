/*
 * Adjusts the saturation and brightness of colour pixels in place. Each pixel is converted to hue,
 * saturation and value, its saturation and value are shifted, and it is converted back. Two
 * integer ranges from -100 to 100, both starting at 0, hold the settings, and a change to either
 * raises FireUpdated. One ApplyTo works on 16-bit red, green and blue planes and the other on
 * packed 8-bit bytes; both skip all work when both settings are 0.
 */
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class SaturationFilter : BaseSimpleUpdatable, ISaturationFilter {

		public const int SaturationMinDefault = -100;
		public const int SaturationMaxDefault = 100;
		public const int SaturationValueDefault = 0;
		public const int SaturationIncDefault = 1;

		public const int BrightnessMinDefault = -100;
		public const int BrightnessMaxDefault = 100;
		public const int BrightnessValueDefault = 0;
		public const int BrightnessIncDefault = 1;

		#region Constructors...

		public SaturationFilter() {
			this.Saturation = SmartRangeInt.CreateLinear(SaturationMinDefault, SaturationMaxDefault, SaturationValueDefault, SaturationIncDefault);
			this.Brightness = SmartRangeInt.CreateLinear(BrightnessMinDefault, BrightnessMaxDefault, BrightnessValueDefault, BrightnessIncDefault);

			this.AddListen(this.Saturation.Value, this.FireUpdated, false);
			this.AddListen(this.Brightness.Value, this.FireUpdated, false);
		}

		#endregion Constructors...



		#region ISaturationFilter Members...

		public ISmartRangeInt Saturation {
			get;
			private set;
		}
		public ISmartRangeInt Brightness {
			get;
			private set;
		}

		public void SetFrom(ISaturationFilterDetails details) {
			this.Saturation.Value.Value = details.Saturation;
			this.Brightness.Value.Value = details.Brightness;
		}

		public unsafe void ApplyTo(IColourImage image) {
			int sat = this.Saturation.Value.Value;
			int bri = this.Brightness.Value.Value;

			if (sat == 0 && bri == 0) {
				return;
			}

			Performance.App.TimeAction(IxsalinImagePerformanceSections.SatAndBrightness, () => {
				int nPixel = image.NmrPixel();

				using (IUShortPointer rP = image.RedPixels.CreatePixelPointer())
				using (IUShortPointer gP = image.GreenPixels.CreatePixelPointer())
				using (IUShortPointer bP = image.BluePixels.CreatePixelPointer()) {
					ushort* rPa = rP.Pointer;
					ushort* gPa = gP.Pointer;
					ushort* bPa = bP.Pointer;

					// Saturation is added as an offset to HSV saturation, so the slider's ±100
					// becomes about ±0.78. Brightness is scaled by 256, so ±100 moves the value by
					// up to 25600 on the 0 to 65535 scale.
					double satInc = (double)sat / 128.0;
					int briInc = bri * 256;

					for (int i = 0; i < nPixel; ++i) {
						//Working with doubles here
						ushort r = rPa[i];
						ushort g = gPa[i];
						ushort b = bPa[i];

						double h = 0.0;
						double delta = 0.0;

						double max = 0.0;
						double min = 0.0;

						// Picks the largest channel as the value and the smallest as min. Hue is
						// seeded with its sector base (0 for red, 2 for green, 4 for blue), and
						// delta holds the channel difference that later gives the fraction within
						// that sector.
						if (r >= g) {
							if (r >= b) {
								max = (double)r;
								delta = g - b;
								min = g > b ? b : g;
							} else {
								max = (double)b;
								min = (double)g;
								delta = r - g;
								h = 4.0;
							}
						} else if (g >= b) {
							max = (double)g;
							h = 2.0;
							delta = b - r;
							min = r > b ? b : r;
						} else {
							max = (double)b;
							min = (double)r;
							delta = r - g;
							h = 4.0;
						}

						// A black pixel stays black; brightness is not added to it.
						if (max == 0.0) {
							rPa[i] = gPa[i] = bPa[i] = 0;
							continue;
						}

						double diff = max - min;

						// Grey pixels have no hue, so neither saturation nor brightness changes
						// them.
						if (diff == 0.0) {
							//r = g = b = left unchanged..
							continue;
						}

						double s = diff / max;

						// The shifted saturation is clamped to 0..1. At 0 every channel becomes
						// the value; at 1 the smallest channel becomes 0.
						s = (satInc + s);
						if (s > 1.0) {
							s = 1.0;
						} else if (s < 0.0) {
							s = 0.0;
						}

						// The value is clamped to the top of the channel range and is never
						// allowed to fall below the old minimum channel.
						max = max + briInc;
						if (max > 65535.0) {
							max = 65535.0;
						} else if (max < min) {
							max = min;
						}

						// Hue ends in the range 0..6. A red-dominant pixel with blue above green
						// gives a negative hue, which wraps round by adding 6.
						h = (h + delta / diff);
						if (h < 0.0) {
							h = h + 6.0;
						}

						int intC = (int)h;
						double frac = h - intC;

						// Rebuilds RGB by sector. The integer part of the hue picks which channel
						// gets the value and which gets value*(1-s), and the fraction sets the
						// third channel. Sector 5 falls through to the default case.
						switch (intC) {
							case 0:
								rPa[i] = (ushort)max;
								gPa[i] = (ushort)(max * (1.0 - s * (1.0 - frac)));
								bPa[i] = (ushort)(max * (1.0 - s));
								break;
							case 1:
								rPa[i] = (ushort)(max * (1.0 - s * frac));
								gPa[i] = (ushort)max;
								bPa[i] = (ushort)(max * (1.0 - s));
								break;
							case 2:
								rPa[i] = (ushort)(max * (1.0 - s));
								gPa[i] = (ushort)max;
								bPa[i] = (ushort)(max * (1.0 - s * (1.0 - frac)));
								break;
							case 3:
								rPa[i] = (ushort)(max * (1.0 - s));
								gPa[i] = (ushort)(max * (1.0 - s * frac));
								bPa[i] = (ushort)max;
								break;
							case 4:
								rPa[i] = (ushort)(max * (1.0 - s * (1.0 - frac)));
								gPa[i] = (ushort)(max * (1.0 - s));
								bPa[i] = (ushort)max;
								break;
							default:
								rPa[i] = (ushort)max;
								gPa[i] = (ushort)(max * (1.0 - s));
								bPa[i] = (ushort)(max * (1.0 - s * frac));
								break;
						}
					}
				}
			});
		}

		/// <summary>
		/// Reads packed pixels three bytes apart, with blue at offset 0, green at 1 and red at 2,
		/// and writes the results back to the same bytes. Brightness is added unscaled here because
		/// the channels run 0..255. Example: r=200, g=100, b=50 with saturation 0 and brightness 10
		/// gives value 210, s 0.75 and hue 0.33, and writes r=210, g=105, b=52.
		/// </summary>
		public unsafe void ApplyTo(IBytePointer bytes, int nPixel) {
			int sat = this.Saturation.Value.Value;
			int bri = this.Brightness.Value.Value;

			if (sat == 0 && bri == 0) {
				return;
			}

			MethodTimer timer = new MethodTimer();

			Performance.App.TimeAction(IxsalinImagePerformanceSections.SatAndBrightnessBytes, () => {
				byte* rP = bytes.PointerAt(2);
				byte* gP = bytes.PointerAt(1);
				byte* bP = bytes.PointerAt(0);

				double satInc = (double)sat / 128.0;
				int briInc = bri;

				for (int i = 0; i < nPixel; ++i) {
					int ind = 3 * i;

					//Working with doubles here
					byte r = rP[ind];
					byte g = gP[ind];
					byte b = bP[ind];

					double h = 0.0;
					double delta = 0.0;

					double max = 0.0;
					double min = 0.0;

					if (r >= g) {
						if (r >= b) {
							max = (double)r;
							delta = g - b;
							min = g > b ? b : g;
						} else {
							max = (double)b;
							min = (double)g;
							delta = r - g;
							h = 4.0;
						}
					} else if (g >= b) {
						max = (double)g;
						h = 2.0;
						delta = b - r;
						min = r > b ? b : r;
					} else {
						max = (double)b;
						min = (double)r;
						delta = r - g;
						h = 4.0;
					}

					if (max == 0.0) {
						rP[ind] = gP[ind] = bP[ind] = 0;
						continue;
					}

					double diff = max - min;

					if (diff == 0.0) {
						//r = g = b = left unchanged..
						continue;
					}

					double s = diff / max;

					s = (satInc + s);
					if (s > 1.0) {
						s = 1.0;
					} else if (s < 0.0) {
						s = 0.0;
					}

					max = max + briInc;
					if (max > 255.0) {
						max = 255.0;
					} else if (max < min) {
						max = min;
					}

					h = (h + delta / diff);
					if (h < 0.0) {
						h = h + 6.0;
					}

					int intC = (int)h;
					double frac = h - intC;

					switch (intC) {
						case 0:
							rP[ind] = (byte)max;
							gP[ind] = (byte)(max * (1.0 - s * (1.0 - frac)));
							bP[ind] = (byte)(max * (1.0 - s));
							break;
						case 1:
							rP[ind] = (byte)(max * (1.0 - s * frac));
							gP[ind] = (byte)max;
							bP[ind] = (byte)(max * (1.0 - s));
							break;
						case 2:
							rP[ind] = (byte)(max * (1.0 - s));
							gP[ind] = (byte)max;
							bP[ind] = (byte)(max * (1.0 - s * (1.0 - frac)));
							break;
						case 3:
							rP[ind] = (byte)(max * (1.0 - s));
							gP[ind] = (byte)(max * (1.0 - s * frac));
							bP[ind] = (byte)max;
							break;
						case 4:
							rP[ind] = (byte)(max * (1.0 - s * (1.0 - frac)));
							gP[ind] = (byte)(max * (1.0 - s));
							bP[ind] = (byte)max;
							break;
						default:
							rP[ind] = (byte)max;
							gP[ind] = (byte)(max * (1.0 - s));
							bP[ind] = (byte)(max * (1.0 - s * frac));
							break;
					}
				}

				// Prints the time measured from when the timer was created, just before the
				// performance section started.
				timer.Print("SatAndBrightness");
			});
		}

		#endregion ISaturationFilter Members...
	}
}
