using System.IO;

namespace Ixsalin.Core
{
	/// <summary>
	/// A class that enables forcing a <see cref="FileExplorerImpl"/> to open a directory. If no implementation is specified, a debug output will be reported.
	/// </summary>
	public static class FileExplorer
	{
		private static FileExplorerImpl impl;

		/// <summary>
		/// Sets the <see cref="FileExplorerImpl"/> to use when trying to open a given file.
		/// </summary>
		/// <param name="impl">The implementation to use.</param>
		public static void SetImpl(FileExplorerImpl impl)
		{
			FileExplorer.impl = impl;
		}

		/// <summary>
		/// Opens the specified file.
		/// </summary>
		/// <param name="path">The path.</param>
		public static void Open(string path)
		{
			if (impl != null)
			{
				impl.Open(path);
				return;
			}

			DebugReporter.WriteMessage("FileExplorer: A File Explorer has not been set before trying to open a folder");
		}
	}
}
