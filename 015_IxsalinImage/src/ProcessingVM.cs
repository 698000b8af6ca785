/*
 * View model that exposes a Processing instance to a view. Actions and range settings are the
 * processing object's own handlers, taken once in the constructor. The boolean switches are plain
 * properties that read or write the matching handler's Value on each access.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public class ProcessingVM
	{
		public ProcessingVM(Processing processing)
		{
			this.processing = processing;

			LoadDarkFrame = processing.LoadDarkFrame;
			ClearDarkFrame = processing.ClearDarkFrame;
			SetCurrentImageAsDarkFrame = processing.SetCurrentImageAsDarkFrame;
			DarkFrameOffset = processing.DarkFrameOffset;

			MedianFilterWindow = processing.MedianFilterWindow;
			MedianNumSD = processing.MedianNumSD;

			VarianceFilterWindow = processing.VarianceFilterWindow;

			GaussianFilterWindow = processing.GaussianFilterWindow;
		}

		private Processing processing;

		public ISmartAction LoadDarkFrame { get; }

		public ISmartAction SetCurrentImageAsDarkFrame { get; }

		public ISmartAction ClearDarkFrame { get; }

		public ISmartRangeInt MedianFilterWindow { get; }

		/// <summary>
		/// Each bool property goes through processing on every get and set, so it reflects the
		/// handler's current value.
		/// </summary>
		public bool MedianFilter
		{
			get { return processing.MedianFilter.Value; }
			set { processing.MedianFilter.Value = value; }
		}

		public ISmartRangeDouble MedianNumSD { get; }

		public ISmartRangeInt GaussianFilterWindow { get; }

		public bool GaussianFilter
		{
			get { return processing.GaussianFilter.Value; }
			set { processing.GaussianFilter.Value = value; }
		}

		public ISmartRangeInt VarianceFilterWindow { get; }

		public bool VarianceFilter
		{
			get { return processing.VarianceFilter.Value; }
			set { processing.VarianceFilter.Value = value; }
		}

		/// <summary>
		/// DarkSubtraction and HotPixelRemoval map to DoDarkSubtraction and DoHotPixelRemoval on
		/// processing.
		/// </summary>
		public bool DarkSubtraction
		{
			get { return processing.DoDarkSubtraction.Value; }
			set { processing.DoDarkSubtraction.Value = value; }
		}

		public ISmartRangeInt DarkFrameOffset { get; }

		public bool HotPixelRemoval
		{
			get { return processing.DoHotPixelRemoval.Value; }
			set { processing.DoHotPixelRemoval.Value = value; }
		}

		public bool Inverse
		{
			get { return processing.Inverse.Value; }
			set { processing.Inverse.Value = value; }
		}
	}
}
