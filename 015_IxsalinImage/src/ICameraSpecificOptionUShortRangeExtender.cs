/*
 * Gives a nullable view of a range option: null when the camera lacks it, otherwise its current
 * value cast to ushort.
 */
namespace Ixsalin.Image
{
    public static class ICameraSpecificOptionUShortRangeExtender
    {
        public static ushort? GetNullableValue(this ICameraSpecificOptionUShortRange option)
        {
            if (option.HasOption.Value)
            {
                return (ushort)option.Value.Value.Value;
            }
            return null;
        }
    }
}
