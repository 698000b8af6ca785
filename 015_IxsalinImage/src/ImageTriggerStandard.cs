using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// Lets the camera take the next image only when the stacker can add one.
	/// </summary>
	public class ImageTriggerStandard : IImageTrigger
	{
		private readonly IRawImageStacker stacker;

		public ImageTriggerStandard(IRawImageStacker stacker)
		{
			this.stacker = stacker;
		}

		public ISmartHandler<bool> CanTakeImage
		{
			get { return this.stacker.ImageStacker.CanAddImage; }
		}
	}
}
