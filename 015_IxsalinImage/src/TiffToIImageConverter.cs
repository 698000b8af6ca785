/*
 * Static entry point for turning a TIFF file into an image, delegating to whichever
 * ITiffToIImageConverter was registered with Set. Until one is set, each Convert method logs a
 * debug message and returns null.
 */
using System;

namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public static class TiffToIImageConverter
	{
		public static void Set(ITiffToIImageConverter converterImpl)
		{
			TiffToIImageConverter.converterImpl = converterImpl;
		}

		public static IImage Convert(string file)
		{
			if (converterImpl != null)
			{
				return converterImpl.Convert(file);
			}

			DebugReporter.WriteMessage("TiffToIImageConverter: A converter has not been set before trying to convert a tiff image");
			return null;
		}

		public static MonoImage ConvertMono(string file)
		{
			if (converterImpl != null)
			{
				try
				{
					return converterImpl.ConvertMono(file);
				}
				catch
				{
					throw;
				}
			}

			DebugReporter.WriteMessage("TiffToIImageConverter: A converter has not been set before trying to convert a tiff image");
			return null;
		}

		public static ColourImage ConvertColour(string file)
		{
			if (converterImpl != null)
			{
				return converterImpl.ConvertColour(file);
			}

			DebugReporter.WriteMessage("TiffToIImageConverter: A converter has not been set before trying to convert a tiff image");
			return null;
		}

		/// <summary>
		/// Shared by all callers; Set replaces it for every later call, and setting null brings
		/// back the logging behaviour.
		/// </summary>
		private static ITiffToIImageConverter converterImpl;
	}
}
