/*
 * Per-thread view of the image-filter pipeline. Update asks the shared data manager for the latest
 * pre-filtered image. It passes the last count it saw plus this thread's own channel editors and
 * filter details. It then stores the returned image, its count and whether the image is new. The
 * filtered image is reset to the new image's type and details.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class ImageFilterThreadData : IImageFilterThreadData
	{
		private ImageFilterThreadDataManager dataManager;
		private IPixelListEditor preImageRed, preImageGreen, preImageBlue;
		private bool preImageIsNew;
		private PreFilteredImage preImage;
		private int preImageCount;
		
		private ImageFilterDetails filterDetails;
		private FilteredImage filteredImage;
		
		public ImageFilterThreadData(ImageFilterThreadDataManager dataManager, IIxsalinMemoryMappedFileFactory mmfFactory = null)
		{
			this.dataManager = dataManager;
			
			preImageCount = 0;
			preImage = new PreFilteredImage();
			preImageIsNew = false;

			preImageRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetRed");
			preImageGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetGreen");
			preImageBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageFilterThreadData-GetBlue");
			filterDetails = new ImageFilterDetails();
			
			filteredImage = new FilteredImage(mmfFactory);
		}
		
		public void Update()
		{
			// The count is passed in and returned by reference and is stored with the image, so
			// the next call passes the count of the image already held.
			IImage pre = dataManager.Get(ref preImageCount, preImage.Image, preImageRed, preImageGreen, preImageBlue, out preImageIsNew, filterDetails);
			
			preImage.Set(preImageCount, pre);
			
			if (preImage.Image == null)
			{
				filteredImage.Set(ImageType.Mono, null);
			}
			else
			{
				filteredImage.Set(pre.Type, pre.Details);
			}
		}
		
		public IPreFilteredImage PreImage
		{
			get { return preImage; }
		}
		
		public bool PreImageIsNew
		{
			get { return preImageIsNew; }
		}
		
		public IImageFilterDetails FilterDetails
		{
			get { return filterDetails; }
		}
		
		
		public IFilteredImage FilteredImage
		{
			get { return filteredImage; }
		}

	}
}
