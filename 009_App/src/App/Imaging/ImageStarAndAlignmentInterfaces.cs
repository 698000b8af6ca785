/*
 * Declares the image, star and alignment contracts used for stacking. IImage covers bitmap output,
 * levels, pixel reads, star finding and per-star measures, region analysis, alignment against a
 * reference, cloning and saving. A star field groups raw, useful and hot-pixel lists with a convex
 * hull. A pairing links two fields through frame pairs and alignment parameters, and IAligner
 * produces both. IImageCombiner merges two mutable pixel stacks under given parameters and
 * options.
 */
using System;
using Ixsalin.Core;

namespace App.Imaging
{
	public interface IImage
	{
		ImageKind Format
		{
			get;
		}

		ICameraFrame Geometry
		{
			get;
		}

		System.Windows.Media.Imaging.BitmapSource ToBitmap();

		void Apply(ILevelsEditor editor);

		/// <summary>
		/// Takes the reference image, a combiner for merging pixels, the alignment parameters and
		/// the options, and returns an IImage.
		/// </summary>
		IImage Align(IImage reference, IImageCombiner combiner, IAlignParams parameters, IAlignOptions options);

		IItemList<IFrameStatistics> FindStars(IBlockReader reader);

		void Filter(IStarFilter filter);

		double GetPixel(int x, int y);

		string GetPixelText(int x, int y);

		IRegionGrid Analyse(int x, int y, IRegionSplitter splitter);

		IFwhmResult GetStarStatistics(IFrameStatistics star);

		Vector2 GetStarCentre(IFrameStatistics star);

		IImage Clone();

		/// <summary>
		/// mode is ReferenceMode.Off when the caller omits it.
		/// </summary>
		void Save(string path, ReferenceMode mode = ReferenceMode.Off);
	}

	/// <summary>
	/// The enum is int-backed, so Main, Double and Variable are 0, 1 and 2, and Main is the default
	/// value.
	/// </summary>
	public enum StarKind
		: int
	{
		Main,
		Double,
		Variable
	}

	public interface IStarFilter
	{
		StarKind Kind
		{
			get;
		}
	}

	public interface IPixelPoint
	{
		bool IsValid
		{
			get;
			set;
		}

		double OriginalValue
		{
			get;
		}

		double CorrectedValue
		{
			get;
			set;
		}

		int X
		{
			get;
		}

		int Y
		{
			get;
		}

		bool IsDefinitelyHP
		{
			get;
		}

		double SigmaValue
		{
			get;
		}

		bool IsSidePixel
		{
			get;
		}
	}

	public interface IPixelCorrector
	{
		/// <summary>
		/// Returns a list of IPixelPoint for the given buffer, its width and height, and the
		/// supplied IPixelStats.
		/// </summary>
		IItemList<IPixelPoint> Correct(double[] pixels, int width, int height, IPixelStats stats);
	}

	public interface IChannelMixer
	{
		void Mix(double[] pixels, double[] red, double[] green, double[] blue, int width, int height);
	}

	public interface IHotPixel
	{
		Vector2 Position
		{
			get;
		}

		double Value
		{
			get;
		}
	}

	public interface IStarDetector
	{
		/// <summary>
		/// Besides the returned hot-pixel list, the out parameter hands back a second star list, so
		/// callers get two results from one call.
		/// </summary>
		IItemList<IHotPixel> Detect(IItemList<IFrameStatistics> stars, IImage image, out IItemList<IFrameStatistics> remaining);
	}

	/// <summary>
	/// Light is 0 and Dark is 1, so an unset ImageKind reads as Light.
	/// </summary>
	public enum ImageKind
		: int
	{
		Light,
		Dark
	}

	public interface ICameraFrame
	{
		int X
		{
			get;
		}

		int Y
		{
			get;
		}

		int Width
		{
			get;
		}

		int Height
		{
			get;
		}

		int BinX
		{
			get;
		}

		int BinY
		{
			get;
		}

		double XPixelMicrons
		{
			get;
		}

		double YPixelMicrons
		{
			get;
		}

		System.TimeSpan ExposureTime
		{
			get;
		}
	}

	/// <summary>
	/// Off is 0, which makes it both the enum default and the default that Save uses.
	/// </summary>
	public enum ReferenceMode
		: int
	{
		Off,
		Relative,
		Absolute
	}

	public interface IStarField
	{
		IItemList<IFrameStatistics> RawStars
		{
			get;
		}

		IItemList<IHotPixel> HotPixels
		{
			get;
		}

		IItemList<IFrameStatistics> UsefulStars
		{
			get;
		}

		IHullData ConvexHull
		{
			get;
		}
	}

	public interface IStarPairing
	{
		IStarField Image1
		{
			get;
		}

		IStarField Image2
		{
			get;
		}

		IItemList<IFrameCalc> Pairs
		{
			get;
		}

		IAlignParams AlignParams
		{
			get;
		}
	}

	public interface IAligner
	{
		void Reset();

		/// <summary>
		/// Returns a bool and fills both out parameters. The two star lists are optional and
		/// default to null.
		/// </summary>
		bool Align(IImage first, IImage second, out IAlignParams parameters, out IStarPairing pairing, IItemList<IFrameStatistics> firstStars = null, IItemList<IFrameStatistics> secondStars = null);

	}

	public interface IAlignParams
	{
		Angle Rotation
		{
			get;
		}

		Vector2 CentreOfRotation
		{
			get;
		}

		ShiftVector Shift
		{
			get;
		}

		double Scale
		{
			get;
		}
	}

	public interface IAlignOptions
	{
		int ImageNumber
		{
			get;
		}

		int Width
		{
			get;
		}

		int Height
		{
			get;
		}

		PixelCombineType PixelCombineType
		{
			get;
		}

		ImageCombineFailType ImageCombineFailType
		{
			get;
		}
	}

	public interface IImageCombiner
	{
		IMutablePixelStack Combine(IMutablePixelStack first, IMutablePixelStack second, IAlignParams parameters, IAlignOptions options);
	}
    public interface IStackResult
    {
        IMutablePixelStack Image
        {
            get;
        }
    }
}
