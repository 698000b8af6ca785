/*
 * Encrypts strings with RSA using OAEP padding, and an extension method returns the ciphertext as
 * hex. The XML constructor loads a key; otherwise a fresh random key is used.
 */
using System.Security.Cryptography;

namespace Ixsalin.Core
{
    public static class IIxsalinRSAEncoderExtender
    {
        public static string EncodeHex(this IIxsalinRSAEncoder rsa, string text)
        {
            return Tools.BytesToHexString(rsa.Encode(text));
        }
    }

    public class IxsalinRSAEncoder : IIxsalinRSAEncoder
    {
        RSACryptoServiceProvider rsa;

        public IxsalinRSAEncoder()
        {
            this.rsa = new RSACryptoServiceProvider();
        }

        public IxsalinRSAEncoder(string xmlString) :
            this()
        {
            rsa.FromXmlString(xmlString);
        }

        public byte[] Encode(string text)
        {
            return rsa.Encrypt(Tools.StringToBytes(text), true);
        }
    }
}
