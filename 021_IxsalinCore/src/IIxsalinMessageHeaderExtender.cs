/*
 * Extension that treats two headers as the same when their class id and method id both match;
 * other header bytes are not compared.
 */
namespace Ixsalin.Core
{
    public static class IIxsalinMessageHeaderExtender
    {
        public static bool IsTheSameAs(this IIxsalinMessageHeader header, IIxsalinMessageHeader toCompare)
        {
            if (header.ClassID != toCompare.ClassID)
                return false;
            if (header.MethodID != toCompare.MethodID)
                return false;

            return true;
        }
    }
}
