/*
 * Static helper that creates a BitmapCreator and has it read a bitmap file.
 */
using System.Drawing.Imaging;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class BitmapHelper
	{
		public static byte[] CreateMonoPNG(IPixelList pixels)
		{
		    BitmapCreator creator = new BitmapCreator();
            creator.ReadFromFile(@"C:\Ixsalin\Images\Image.bmp");
		    return null;
		}

	}
}
