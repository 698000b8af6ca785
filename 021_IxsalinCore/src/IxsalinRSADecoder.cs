/*
 * Decrypts RSA ciphertext with OAEP padding and converts the plaintext bytes to a string; the
 * extension methods accept the ciphertext as a string or as hex text. Without XML key text, a new
 * random key pair is generated.
 */
using System.Security.Cryptography;

namespace Ixsalin.Core
{
    public static class IIxsalinRSADecoderExtender
    {
        public static string Decode(this IIxsalinRSADecoder rsa, string text)
        {
            return rsa.Decode(Tools.StringToBytes(text));
        }

        public static string DecodeHex(this IIxsalinRSADecoder rsa, string hexText)
        {
            var bytes = Tools.HexStringToBytes(hexText);
            return rsa.Decode(bytes);
        }
    }

    public class IxsalinRSADecoder : IIxsalinRSADecoder
    {
        RSACryptoServiceProvider rsa;

        public IxsalinRSADecoder()
        {
            this.rsa = new RSACryptoServiceProvider();
        }

        public IxsalinRSADecoder(string xmlString) :
            this()
        {
            rsa.FromXmlString(xmlString);
        }

        public string Decode(byte[] bytes)
        {
            return Tools.BytesToString(rsa.Decrypt(bytes, true));
        }
    }
}
