/*
 * Extension that reports whether a message's header carries both the given class id and the given
 * method id; a mismatch in either returns false.
 */
namespace Ixsalin.Core
{
    public static class IIxsalinMessageExtender
    {
        public static bool IsMatch(this IIxsalinMessage message, int classID, int methodID)
        {
            if (message.Header.ClassID != classID)
                return false;
            if (message.Header.MethodID != methodID)
                return false;

            return true;
        }
    }
}
