/*
 * Fast-mode writer with Start, Stop and per-frame AddImage. It adds settable mode and drawing
 * mode, ranges for a size limit and draw interval, progress reporting and shutdown. Unlike the
 * other fast-mode writers, Start takes no image or pixel count.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFastModeStreamWriter : IShutdown
	{
		/// <summary>
		/// Takes filename before filepath, the reverse of the argument order in the other fast-mode
		/// StartStreaming methods.
		/// </summary>
		void Start(ICamera2 camera, string filename, string filepath);
		void Stop();
		void AddImage(IntPtr pointer);

		ISmartHandler<FastModeTempFileWriterState> State { get; }
		ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; }
		ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; }
		ISmartRangeDouble SizeLimit { get; }
		ISmartRangeDouble DrawEvery { get; }
		ISmartAction CancelDecode { get; }
		IProgress StreamProgress { get; }
		IProgress DecodeProgress { get; }
	}
}
