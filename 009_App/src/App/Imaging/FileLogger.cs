/*
 * Static logging state. It starts disabled, with an empty path, a stopwatch that is not running
 * and no writer.
 */
using System.Diagnostics;
using System.IO;

namespace App.Imaging;
public class FileLogger
{
	public FileLogger () {}
	static bool enabled = false;
	static string logPath = string.Empty;
	static Stopwatch stopwatch = new  Stopwatch  ();
	static StreamWriter writer = null;
}
