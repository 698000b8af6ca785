/*
 * Estimates a star's half-flux radius from an image. Each pixel is reduced by the image mean and
 * clipped at zero. Then the code finds the brightness-weighted centre and the brightness-weighted
 * mean distance from it. The working buffer is a memory-mapped file that is resized on each call.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class HFRCalculator
	{
		private IIxsalinMemoryMappedFile mmfFile;
		
		public HFRCalculator(IIxsalinMemoryMappedFileFactory memoryMappedFileFactory)
		{
			mmfFile = memoryMappedFileFactory.Create("HFRCalculator");			
		}
		
		public double CalculateForStarImage(IImage image)
		{
			Point2D pixel;
			return CalculateForStarImage(image, out pixel);
		}
		
		public unsafe double CalculateForStarImage(IImage image, out Point2D center)
		{
			IStats stats = image.GetUniStats();
			
			int width = image.Width();
			int height = image.Height();
			int size = image.NmrPixel();
			
			float mean = (float)stats.Mean;
			// Four bytes, one float, for each pixel.
			mmfFile.SetSize(4 * size);
			
			using (IFloatPointer pTmp = mmfFile.CreateFloatPointer())
			{
				float* pC = pTmp.Pointer;
				using (IUShortPointer pSrc = image.GetMainPixelList().CreatePixelPointer())
				{
					ushort* p = pSrc.Pointer;
					for (int i = 0; i < size; ++i)
					{
						// For example, with a mean of 100, a pixel of 130 becomes 30 and one of 90
						// becomes 0, so the background adds nothing.
						float val = p[i] - mean;

						if (val <= 0)
							val = 0;

						pC[i] = val;
					}
				}
				
				
				double totalBrightness = 0;
				double xC = 0;
				double yC = 0;
				int k = 0;

				//Calculate the barycenter
				for (int i = 0; i < height; ++i)
				{
					for (int j = 0; j < width; ++j)
					{
						double curValue = pC[k++];
						totalBrightness += curValue;
						xC += j * curValue;
						yC += i * curValue;
					}
				}

				// If no pixel is above the mean, totalBrightness is 0, and both the centre and the
				// result come out as NaN.
				double XC = xC / totalBrightness;
				double YC = yC / totalBrightness;
				center = new Point2D(XC, YC);
				k = 0;

				double Rave = 0;
				//Calculate the sum radius * light
				for (int i = 0; i < height; ++i)
				{
					for (int j = 0; j < width; ++j)
					{
						double curValue = pC[k++];
						double Radius = Equation.Pythag(j - XC, i - YC);
						Rave += Radius * curValue;
					}
				}

				//Calculate average radius
				return Rave / totalBrightness;// HFR
			}
		}
		
	}
}
