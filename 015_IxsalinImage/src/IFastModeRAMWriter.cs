/*
 * Has the same streaming shape as the file writer, with two additions. StopStreaming takes a
 * decode flag, and separate progress objects report streaming and decoding. CancelDecode stops the
 * decode step.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFastModeRAMWriter
	{
		void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename);
		void StopStreaming(bool decode);
		void AddImage(IntPtr pointer);

		ISmartAction CancelDecode { get; }
		
		IProgress StreamProgress { get; }
		IProgress DecodeProgress { get; }
		ISmartHandler<FastModeTempFileWriterState> State { get; }
	}
}
