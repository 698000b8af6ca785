using System.Globalization;
using System.Threading;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Tests.Core
{
    public class TextTests
    {
        [Fact]
        public void JsonNumberWithAFractionReadsTheSameWhereTheDecimalSeparatorIsAComma()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var file = new JSONFile(new SimpleArray<string> { "{", "\"exposure\": 1.5,", "}" });
                double exposure;
                Assert.True(file.TopItem.TryGetDouble("exposure", out exposure));
                Assert.Equal(1.5, exposure);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void MessageTextKeepsCharactersBeyondLatin1()
        {
            var bytes = new SimpleArray<byte>();
            BytesHelper.AddString("Hα filter Ø", bytes);
            BytesHelper.AddInt(7, bytes);
            int index = 0;

            Assert.Equal("Hα filter Ø", BytesHelper.ReadString(bytes, ref index));
            Assert.Equal(7, BytesHelper.ReadInt(bytes, ref index));
        }
    }
}
