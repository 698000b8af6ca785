/*
 * Streams camera frames to a file. StartStreaming takes the maximum image count and pixels per
 * image, AddImage takes one frame per call as a native pointer, and StopStreaming ends the run.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFastModeFileWriter
	{
		void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename);
		void StopStreaming();
		void AddImage(IntPtr pointer);
		IProgress Progress { get; }
		ISmartHandler<FastModeTempFileWriterState> State { get; }
	}
}
