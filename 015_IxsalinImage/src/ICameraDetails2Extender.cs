/*
 * Compares camera details by name and serial number only; a null comparison target returns false.
 */
namespace Ixsalin.Image
{
    public static class ICameraDetails2Extender
    {
        public static bool IsTheSameAs(this ICameraDetails2 details, ICameraDetails2 toCompare)
        {
            if (toCompare == null)
            {
                return false;
            }

            if (details.Name.Value != toCompare.Name.Value)
            {
                return false;
            }

            if (details.SerialNumber.Value != toCompare.SerialNumber.Value)
            {
                return false;
            }

            return true;
        }
    }
}
