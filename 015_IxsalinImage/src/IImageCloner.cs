/*
 * Builds an image from three pixel list editors. With no access modifier, the interface is
 * internal to its assembly.
 */
namespace Ixsalin.Image
{
	interface IImageCloner
	{
		IImage CloneImage(
			IPixelListEditor one, 
			IPixelListEditor two, 
			IPixelListEditor three);
	}
}
