/*
 * Passes an image and filter settings from a producer to a filtering thread as copies taken under
 * one lock. Set copies the image's pixel planes into shared editors and increments a counter. Get
 * compares the caller's counter with that counter and rebuilds an image from copied planes only
 * when the two differ. GetEdit, Commit and Fire go through a ThreadSafeSmartFireAndForget built
 * over two ImageFilterThreadData instances. PreImage and FilteredImage expose that shared result
 * reduced to one member each.
 */
namespace Ixsalin.Image
{
	using System;

	using Ixsalin.Core;

	public class ImageFilterThreadDataManager
	{
		public ImageFilterThreadDataManager(IIxsalinMemoryMappedFileFactory mmfFactory = null)
		{
			setDetails = null;

			// Mono images use only the red editor; colour images use all three.
			setRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetRed");
			setGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetGreen");
			setBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer2-SetBlue");
			setPreImageCount = 0;

			setFilterDetails = new ImageFilterDetails();

			padlock = new object();

			info = new ThreadSafeSmartFireAndForget<IImageFilterThreadData, ImageFilterThreadData>(
				new ImageFilterThreadData(this, mmfFactory),
				new ImageFilterThreadData(this, mmfFactory)
				);

			preImage = new SmartFireAndForgetConverter<IPreFilteredImage, IImageFilterThreadData>(
				info,
				u => u.PreImage
				);

			filteredImage = new SmartFireAndForgetConverter<IFilteredImage, IImageFilterThreadData>(
				info,
				u => u.FilteredImage
				);
		}

		public void Set(IImageFiltersEditor filters)
		{
			lock (padlock)
			{
				setFilterDetails.SetFrom(filters);
			}
		}

		public void Set(IImage image, IImageFiltersEditor filters)
		{
			lock (padlock)
			{
				// Incremented even for a null image, so Get then reports a new pre-image and
				// returns null.
				setPreImageCount++;

				setFilterDetails.SetFrom(filters);

				if (image == null)
				{
					setDetails = null;
					return;
				}

				setDetails = new ImageDetails(image.Details);
				setType = image.Type;

				switch (setType)
				{
					case ImageType.Mono:
						setRed.CopyFrom(image.GetMainPixelList());
						break;

					case ImageType.Colour:
						if (!(image is IColourImage))
						{
							return;
						}

						IColourImage colourImage = image as IColourImage;
						setRed.CopyFrom(colourImage.RedPixels);
						setGreen.CopyFrom(colourImage.GreenPixels);
						setBlue.CopyFrom(colourImage.BluePixels);

						break;
				}
			}
		}

		/// <summary>
		/// Example: the caller passes count 3 after two more Set calls have raised the counter to
		/// 5. preImageIsNew becomes true, count is updated to 5, and a new image is built from
		/// copied planes. When the counts are equal, the passed image comes back unchanged.
		/// </summary>
		public IImage Get(ref int count, IImage image, IPixelListEditor getRed, IPixelListEditor getGreen, IPixelListEditor getBlue, out bool preImageIsNew, ImageFilterDetails filterDetails)
		{
			lock (padlock)
			{
				preImageIsNew = (count != setPreImageCount);
				count = setPreImageCount;

				// Filter details are copied on every call, even when the image has not changed.
				filterDetails.SetFrom(setFilterDetails);

				if (!preImageIsNew)
				{
					return image;
				}

				if (setDetails == null)
				{
					return null;
				}

				switch (setType)
				{
					case ImageType.Mono:
						getRed.CopyFrom(setRed);
						return new MonoImage(
							new ImageDetails(setDetails),
							getRed,
							null
							);

					case ImageType.Colour:
						getRed.CopyFrom(setRed);
						getGreen.CopyFrom(setGreen);
						getBlue.CopyFrom(setBlue);
						return new ColourImage(
							new ImageDetails(setDetails),
							getRed,
							getGreen,
							getBlue
							);

					default:
						// Set copies no pixels for other image types, but Get raises for them.
						throw new Exception("Not Valid Image Type!");
				}
			}
		}

		public IImageFilterThreadData GetEdit()
		{
			// Update runs on the edit instance before the caller receives it.
			ImageFilterThreadData data = info.GetEdit();
			data.Update();
			return data;
		}

		public void Commit()
		{
			info.Commit();
		}

		public void Fire()
		{
			info.Fire();
		}

		public ISmartFireAndForget<IPreFilteredImage> PreImage
		{
			get
			{
				return preImage;
			}
		}

		public ISmartFireAndForget<IFilteredImage> FilteredImage
		{
			get
			{
				return filteredImage;
			}
		}

		private ImageType setType;

		private ImageDetails setDetails;
		private IPixelListEditor setRed;
		private IPixelListEditor setGreen;
		private IPixelListEditor setBlue;
		private int setPreImageCount;

		private ImageFilterDetails setFilterDetails;

		private ThreadSafeSmartFireAndForget<IImageFilterThreadData, ImageFilterThreadData> info;
		private SmartFireAndForgetConverter<IPreFilteredImage, IImageFilterThreadData> preImage;
		private SmartFireAndForgetConverter<IFilteredImage, IImageFilterThreadData> filteredImage;

		private object padlock;
	}
}
