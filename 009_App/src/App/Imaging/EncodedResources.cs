/*
 * The static constructor takes an embedded-resource name stored in Base64, opens that resource
 * stream from the executing assembly, and passes it with the value 97 to StreamCache.tj. It keeps
 * the returned bytes in DecodedBytes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace App.Imaging;

internal partial class EncodedResources
{
	internal static readonly byte[] DecodedBytes;

	static EncodedResources()
	{
		if (DecodedBytes == null)
		{
			string text = "QXRpay5Db3JlJA==";
			byte[] bytes = Convert.FromBase64String(text);
			text = Encoding.UTF8.GetString(bytes);
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
			DecodedBytes = StreamCache.tj(97L, manifestResourceStream);
		}
	}
}
