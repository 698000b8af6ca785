/*
 * The static constructor sets two integer bounds to int.MaxValue and int.MinValue, replaces both
 * MemoryStream fields with empty streams of zero capacity, and creates a lock object. The
 * SuppressMessage attributes silence the analyzer rule about the explicit null initialisers, which
 * the constructor then overwrites.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace App.Imaging;

internal partial class StreamCache
{
	private static readonly object syncRoot;

	private static readonly int maxValue;

	private static readonly int minValue;

	[SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
	private static readonly MemoryStream firstBuffer = null;

	[SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
	private static readonly MemoryStream secondBuffer = null;

	private static readonly byte key;

	static StreamCache()
	{
		maxValue = int.MaxValue;
		minValue = int.MinValue;
		firstBuffer = new MemoryStream(0);
		secondBuffer = new MemoryStream(0);
		object obj = new object();
		syncRoot = obj;
	}
}
