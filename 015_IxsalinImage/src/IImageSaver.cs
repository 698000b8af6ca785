/*
 * Image-saving settings and actions: a save action, file type, mode and 8-bit choice each with an
 * allowed flag, file name, a selection given by start and end points, and an action to open the
 * folder.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IImageSaver : ISettings, ISimpleUpdatable
	{
		ISmartAction Save { get; }

		ISetableSmartHandler<ImageSaveType> FileType { get; }
		ISetableSmartHandler<ImageSaverMode> Mode { get; }
		ISmartHandler<bool> ModeIsAllowed { get; }
		ISetableSmartHandler<bool> Is8Bit { get; }
		ISmartHandler<bool> Is8BitAllowed { get; }
		ISetableSmartHandler<string> FileName { get; }
		ISetableSmartHandler<Point2D> SelectionStart { get; }
		ISetableSmartHandler<Point2D> SelectionEnd { get; }
		ISmartAction OpenFolderInFileExplorer { get; }
	}
}
