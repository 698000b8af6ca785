/*
 * Wraps a folder path whose validity is checked lazily. The first query that needs it confirms the
 * directory exists or creates it, and caches the success until the path changes. The listing and
 * sub-directory helpers return empty results without touching the disk when the path is empty or
 * cannot be created. Edit lets the user pick a folder in a Windows Forms dialog and assigns it
 * through Path, which resets validity and calls sj.
 */
using System;
using System.IO;
using App.Imaging;

namespace Ixsalin.Core;

public class IxsalinDirectory : ObservableBase<IIxsalinDirectory>, IIxsalinDirectory
{
	private string path;

	private bool isValid;

	public bool IsValid => CheckIsValid();

	public string Path
	{
		get
		{
			return path;
		}
		set
		{
			SetPath(value);
		}
	}

	public IxsalinDirectory()
	{
		path = string.Empty;
		isValid = false;
	}

	public IxsalinDirectory(string path)
	{
		this.path = path;
		isValid = false;
	}

	private void SetPath(string value)
	{
		// Comparison is ordinal, so assigning an identical path keeps the cached validity and
		// skips sj, while a change of letter case counts as a new path.
		if (!(path == value))
		{
			path = value;
			isValid = false;
			sj();
		}
	}

	private bool CheckIsValid()
	{
		// Only success is cached. A failed create leaves isValid false, so the next call tries
		// again and passes that new exception to DiagnosticsCache.abl.
		if (isValid)
		{
			return true;
		}
		if (!string.IsNullOrEmpty(path))
		{
			if (Directory.Exists(path))
			{
				isValid = true;
			}
			else
			{
				try
				{
					Directory.CreateDirectory(path);
					isValid = true;
				}
				catch (Exception exception)
				{
					DiagnosticsCache.abl(EncodedResources.sp(1935), exception);
				}
			}
		}
		return isValid;
	}

	public string[] GetFiles()
	{
		if (!CheckIsValid())
		{
			return new string[0];
		}
		return Directory.GetFiles(path);
	}

	public string[] GetFiles(string pattern)
	{
		if (!CheckIsValid())
		{
			return new string[0];
		}
		return Directory.GetFiles(path, pattern);
	}

	public string[] GetDirectories()
	{
		if (!CheckIsValid())
		{
			return new string[0];
		}
		return Directory.GetDirectories(path);
	}

	public string GetSubDirectoryWithDateTimeNow(string name, bool createDir = false)
	{
		return GetSubDirectoryWithDateTime(name, DateTime.Now, createDir);
	}

	public string GetSubDirectoryWithDateTime(string name, DateTime dateTime, bool createDir = false)
	{
		if (!CheckIsValid())
		{
			return string.Empty;
		}
		string text = DefaultAction.bse(path, name, dateTime);
		if (createDir && !Directory.Exists(text))
		{
			// Unlike in CheckIsValid, an exception from CreateDirectory here reaches the caller.
			Directory.CreateDirectory(text);
		}
		return text;
	}

	public bool CreateSubDirectory(string name, out string dir)
	{
		if (!IsValid)
		{
			dir = string.Empty;
			return false;
		}
		dir = System.IO.Path.Combine(path, name);
		if (!Directory.Exists(dir))
		{
			DirectoryInfo directoryInfo = Directory.CreateDirectory(dir);
		}
		return true;
	}

	public void Edit()
	{
		using System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
		if (Directory.Exists(path))
		{
			folderBrowserDialog.SelectedPath = path;
		}
		if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			Path = folderBrowserDialog.SelectedPath;
		}
	}
}
