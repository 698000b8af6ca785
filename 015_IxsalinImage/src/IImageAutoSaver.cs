/*
 * Auto-save settings and status: a toggle, target folder, file name with number and append type, a
 * name-validity flag, FPS, screen refresh rate, streaming and decoding progress, and a decode
 * cancel action.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageAutoSaver
	{
		ISmartToggle AutoSave { get; }
		IIxsalinDirectory Folder { get; }
		ISetableSmartHandler<string> FileName { get; }
		ISmartRangeInt FileNumber { get; }
		ISetableSmartHandler<FileNumberAppendType> AppendType { get; }
		/// <summary>
		/// FileNameIsValid and the Show handlers are read-only booleans, each named after the item
		/// it concerns.
		/// </summary>
		ISmartHandler<bool> FileNameIsValid { get; }
		ISmartHandler<double> FPS { get; }
		ISmartHandler<bool> ShowFastMode { get; }
		ISmartRangeDouble RefreshScreenRate { get; }
		ISmartHandler<bool> ShowRefreshScreenRate { get; }
		ISmartHandler<bool> ShowAutoSaveOptions { get; }
		ISmartHandler<bool> ShowStreamProgress { get; }
		ISmartHandler<bool> ShowDecodeProgress { get; }
		IProgress StreamProgress { get; }
		IProgress DecodeProgress { get; }
		ISmartHandler<bool> ShowMode { get; }
		ISmartAction CancelDecode { get; }
	}
}
